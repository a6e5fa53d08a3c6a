// Stand-in for the client framework's grid library (AMF.BizControlWF.GridControls.Processor): reads
// the column attributes of a view model's properties for the grid and the tree stand-ins: which
// properties become columns, their captions and widths, and the text of a cell (number format,
// time, data dictionary and cache-table translation).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using AMF.Cache;
using AMF.Common;
using AMF.GlobalContext;

namespace AMF.BizControlWF.GridControls.Processor
{
    /// <summary>
    /// Maps a row type's property attributes to grid and tree columns and cell text, caching the
    /// attributes found per property and the property found per type and field name, each under a
    /// lock. A property gets a column when it is a public, non-indexed instance property with
    /// [Browsable(true)], and for a tree a [TreeBrowsable] on it decides instead. FormatValue uses
    /// the first of these attributes that the property has, in this order: data dictionary,
    /// cache-table translation, progress bar (appends "%"), number format (a time such as 93015
    /// shows as 09:30:15). Both translations look up the client cache reader in GContext and fall
    /// back to the value's own text when no reader is registered or no record or name is found.
    /// </summary>
    public static class ColumnAttributeProcessor
    {
        private static readonly Dictionary<string, PropertyInfo> _properties = new Dictionary<string, PropertyInfo>();
        private static readonly Dictionary<PropertyInfo, Attribute[]> _attributes = new Dictionary<PropertyInfo, Attribute[]>();

        /// <summary>
        /// The public properties of the row type that get a column: [Browsable(true)] set on
        /// them, or for a tree also [TreeBrowsable(true)].
        /// </summary>
        public static List<PropertyInfo> GetColumnProperties(Type rowType, bool forTree)
        {
            List<PropertyInfo> result = new List<PropertyInfo>();
            if (rowType == null)
            {
                return result;
            }
            foreach (PropertyInfo property in rowType.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                BrowsableAttribute browsable = GetAttribute<BrowsableAttribute>(property);
                TreeBrowsableAttribute treeBrowsable = GetAttribute<TreeBrowsableAttribute>(property);
                bool shown = browsable != null && browsable.Browsable;
                if (forTree && treeBrowsable != null)
                {
                    shown = treeBrowsable.Browsable;
                }
                if (shown)
                {
                    result.Add(property);
                }
            }
            return result;
        }

        public static string GetCaption(PropertyInfo property)
        {
            DisplayNameAttribute name = GetAttribute<DisplayNameAttribute>(property);
            return name != null && !string.IsNullOrEmpty(name.DisplayName) ? name.DisplayName : property.Name;
        }

        /// <summary>The [ColumnWidth] width, or 0 when the property has none.</summary>
        public static int GetWidth(PropertyInfo property)
        {
            ColumnWidthAttribute width = GetAttribute<ColumnWidthAttribute>(property);
            return width != null ? width.Width : 0;
        }

        public static T GetAttribute<T>(PropertyInfo property) where T : Attribute
        {
            if (property == null)
            {
                return null;
            }
            Attribute[] attributes;
            lock (_attributes)
            {
                if (!_attributes.TryGetValue(property, out attributes))
                {
                    attributes = Attribute.GetCustomAttributes(property, true);
                    _attributes[property] = attributes;
                }
            }
            foreach (Attribute attribute in attributes)
            {
                T found = attribute as T;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// The public property fieldName of the row's own type (null when it has none).
        /// </summary>
        public static PropertyInfo FindProperty(Type rowType, string fieldName)
        {
            if (rowType == null || string.IsNullOrEmpty(fieldName))
            {
                return null;
            }
            string key = rowType.AssemblyQualifiedName + "|" + fieldName;
            lock (_properties)
            {
                PropertyInfo property;
                if (!_properties.TryGetValue(key, out property))
                {
                    property = rowType.GetProperty(fieldName, BindingFlags.Public | BindingFlags.Instance);
                    _properties[key] = property;
                }
                return property;
            }
        }

        /// <summary>
        /// The value of the row's field fieldName (null when the row has no such property).
        /// </summary>
        public static object GetValue(object row, string fieldName)
        {
            if (row == null)
            {
                return null;
            }
            PropertyInfo property = FindProperty(row.GetType(), fieldName);
            return property != null ? property.GetValue(row, null) : null;
        }

        /// <summary>
        /// The text a cell shows for the value of the row's property, by the property's
        /// attributes.
        /// </summary>
        public static string FormatValue(PropertyInfo property, object value)
        {
            if (value == null)
            {
                return string.Empty;
            }
            if (property == null)
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            CellDictionaryAttribute dictionary = GetAttribute<CellDictionaryAttribute>(property);
            if (dictionary != null)
            {
                return TranslateByDictionary(dictionary.DictionaryNo, Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            CellTranslateAttribute translate = GetAttribute<CellTranslateAttribute>(property);
            if (translate != null)
            {
                return TranslateByTable(translate, value);
            }
            ColumnProgressBarAttribute progress = GetAttribute<ColumnProgressBarAttribute>(property);
            if (progress != null)
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture) + "%";
            }
            CellNumberDisplayFormatAttribute number = GetAttribute<CellNumberDisplayFormatAttribute>(property);
            if (number != null)
            {
                return FormatNumber(number, value);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }

        private static string FormatNumber(CellNumberDisplayFormatAttribute number, object value)
        {
            if (number.Format == NumberDisplayFormat.Time)
            {
                // A time is kept as the number hhmmss, e.g. 93015 is 09:30:15.
                int time;
                if (int.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), out time))
                {
                    return string.Format("{0:00}:{1:00}:{2:00}", time / 10000, time / 100 % 100, time % 100);
                }
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            if (string.IsNullOrEmpty(number.FormatString))
            {
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
            return string.Format(CultureInfo.CurrentCulture, number.FormatString, value);
        }

        private static AMF.Cache.IClientCacheReader Reader()
        {
            try
            {
                return GContext.Get<AMF.Cache.IClientCacheReader>();
            }
            catch (InvalidOperationException)
            {
                // No caches registered (a grid used on its own): codes are shown as they are.
                return null;
            }
        }

        private static string TranslateByDictionary(int dictionaryNo, string code)
        {
            AMF.Cache.IClientCacheReader reader = Reader();
            if (reader == null || reader.Dictionary == null)
            {
                return code;
            }
            IDictionaryCache item = reader.Dictionary.GetPK(dictionaryNo, code, false);
            if (item == null || item.IsNull() || string.IsNullOrEmpty(item.SubDicName))
            {
                return code;
            }
            return item.SubDicName;
        }

        private static string TranslateByTable(CellTranslateAttribute translate, object value)
        {
            string raw = Convert.ToString(value, CultureInfo.CurrentCulture);
            AMF.Cache.IClientCacheReader reader = Reader();
            if (reader == null || translate.TableType == null)
            {
                return raw;
            }
            foreach (PropertyInfo tableProperty in reader.GetType().GetProperties())
            {
                if (!translate.TableType.IsAssignableFrom(tableProperty.PropertyType))
                {
                    continue;
                }
                object table = tableProperty.GetValue(reader, null);
                if (table == null)
                {
                    return raw;
                }
                MethodInfo getPK = translate.TableType.GetMethod("GetPK", new Type[] { value.GetType(), typeof(bool) });
                if (getPK == null)
                {
                    return raw;
                }
                object record = getPK.Invoke(table, new object[] { value, false });
                ICacheItem item = record as ICacheItem;
                if (record == null || (item != null && item.IsNull()))
                {
                    return raw;
                }
                object shown = GetValue(record, translate.DisplayField);
                if (shown == null)
                {
                    // The field may be declared on an interface the record implements.
                    PropertyInfo field = FindInterfaceProperty(getPK.ReturnType, translate.DisplayField);
                    shown = field != null ? field.GetValue(record, null) : null;
                }
                return shown != null ? Convert.ToString(shown, CultureInfo.CurrentCulture) : raw;
            }
            return raw;
        }

        private static PropertyInfo FindInterfaceProperty(Type type, string name)
        {
            PropertyInfo property = type.GetProperty(name);
            if (property != null)
            {
                return property;
            }
            foreach (Type baseInterface in type.GetInterfaces())
            {
                property = baseInterface.GetProperty(name);
                if (property != null)
                {
                    return property;
                }
            }
            return null;
        }
    }
}
