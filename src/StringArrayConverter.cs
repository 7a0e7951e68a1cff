using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;

namespace Velnofen.DeleakerVSPackage
{
    /// <summary>
    /// Shows a string array as one comma-separated line in the options grid, and stores it as that
    /// line; parts are trimmed and empty parts dropped when the line is read back.
    /// </summary>
    public class StringArrayConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string Text = value as string;
            if (Text == null)
                return base.ConvertFrom(context, culture, value);

            List<string> Names = new List<string>();
            foreach (string Part in Text.Split(','))
            {
                if (Part.Trim().Length > 0)
                    Names.Add(Part.Trim());
            }
            return Names.ToArray();
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            string[] Names = value as string[];
            if (destinationType == typeof(string) && Names != null)
                return string.Join(", ", Names);
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
