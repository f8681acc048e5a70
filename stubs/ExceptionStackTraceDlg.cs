// Stand-in for the studio's RSG.Base.Windows exception dialog, which can't be had here: a plain
// window showing the exception and whom to send it to.
using System;
using System.Windows;
using System.Windows.Controls;

namespace RSG.Base.Windows
{
    /// <summary>
    /// Shows an exception's text and whom to send it to.
    /// </summary>
    public class ExceptionStackTraceDlg : Window
    {
        #region Constructor(s)
        public ExceptionStackTraceDlg(Exception ex, String author, String email)
        {
            this.Title = "Unhandled Exception";
            this.Width = 640;
            this.Height = 400;
            TextBox text = new TextBox();
            text.IsReadOnly = true;
            text.TextWrapping = TextWrapping.Wrap;
            text.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            text.Text = String.Format("Please send this to {0} ({1}).{2}{2}{3}", author, email, Environment.NewLine, ex);
            this.Content = text;
        }
        #endregion // Constructor(s)
    } // ExceptionStackTraceDlg
} // RSG.Base.Windows
