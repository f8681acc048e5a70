// Stand-in for the studio's RSG.Base.Editor library, which can't be had here: only the members
// this program calls.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using RSG.Base.Editor.Command;

namespace RSG.Base.Editor.Command
{
    /// <summary>
    /// Stores a new property value.
    /// </summary>
    public delegate void PropertySetDelegate(Object newValue);
} // RSG.Base.Editor.Command

namespace RSG.Base.Editor
{
    /// <summary>
    /// Base of the models: sets a property through a delegate and raises PropertyChanged.
    /// </summary>
    public class ModelBase : INotifyPropertyChanged
    {
        #region Events
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion // Events

        #region Protected Methods
        /// <summary>
        /// Calls the setter, then raises PropertyChanged with the name of the property's member.
        /// </summary>
        protected void SetPropertyValue<T>(Object newValue, Expression<Func<T>> property, PropertySetDelegate setter)
        {
            setter(newValue);
            if (null != this.PropertyChanged)
            {
                MemberExpression member = (MemberExpression)property.Body;
                this.PropertyChanged(this, new PropertyChangedEventArgs(member.Member.Name));
            }
        }

        /// <summary>
        /// As above, unless the new value equals the old one.
        /// </summary>
        protected void SetPropertyValue<T>(Object newValue, Object oldValue, Expression<Func<T>> property, PropertySetDelegate setter)
        {
            if (!Object.Equals(newValue, oldValue))
                this.SetPropertyValue(newValue, property, setter);
        }
        #endregion // Protected Methods
    } // ModelBase

    /// <summary>
    /// Base of the view models.
    /// </summary>
    public class ViewModelBase : ModelBase
    {
    } // ViewModelBase
} // RSG.Base.Editor
