/*
 * A WPF ValidationRule whose Validate returns a ValidationResult built from false and null for any
 * value and culture.
 */
using System;
using Installer.Model;
using System.Windows.Controls;
using System.Globalization;

namespace Installer.Model.Validation
{
    class PerforceUserClientRule : ValidationRule
    {
        public PerforceUserClientRule() : base() { }

        public override ValidationResult Validate(Object value, CultureInfo cultureInfo)
        {
            return new ValidationResult(false,null);
        }
    }
}
