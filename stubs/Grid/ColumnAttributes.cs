// Stand-in for the client framework's grid library (AMF.BizControlWF.GridControls): the attributes
// the view models put on their properties to describe their columns (width, font, colour, number
// format, code translation, ...), and the number format enums of AMF.Common they use.
// The grids read them through AMF.BizControlWF.GridControls.Processor.ColumnAttributeProcessor.
using System;
using AMF.ThemeWF.Skin;

namespace AMF.Common
{
    /// <summary>
    /// How a number cell is shown; every kind but Time applies the attribute's format string.
    /// </summary>
    public enum NumberDisplayFormat
    {
        Custom,
        F,
        Decimal,
        Time,
        KHMillionYuanFormat_Decimal2Point
    }

    /// <summary>
    /// How a value is rounded to the shown decimals.
    /// </summary>
    public enum RoundMode
    {
        Default,
        None,
        Round
    }
}

namespace AMF.BizControlWF.GridControls
{
    using AMF.Common;

    /// <summary>Column width in pixels (minimum and maximum, -1 for none).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnWidthAttribute : Attribute
    {
        public ColumnWidthAttribute(int width)
            : this(width, -1, -1, false)
        {
        }

        public ColumnWidthAttribute(int width, int minWidth, int maxWidth)
            : this(width, minWidth, maxWidth, false)
        {
        }

        public ColumnWidthAttribute(int width, int minWidth, int maxWidth, bool fixedWidth)
        {
            Width = width;
            MinWidth = minWidth;
            MaxWidth = maxWidth;
            FixedWidth = fixedWidth;
        }

        public int Width { get; private set; }

        public int MinWidth { get; private set; }

        public int MaxWidth { get; private set; }

        public bool FixedWidth { get; private set; }
    }

    /// <summary>Bold cell font.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnFontAttribute : Attribute
    {
        public ColumnFontAttribute(bool bold)
        {
            Bold = bold;
        }

        public bool Bold { get; private set; }
    }

    /// <summary>Cell colours taken from the skin's colour set.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnColorAttribute : Attribute
    {
        public ColumnColorAttribute(OSkinManager.ColorSetEnum foreColor)
        {
            ForeColor = foreColor;
        }

        public ColumnColorAttribute(OSkinManager.ColorSetEnum foreColor, OSkinManager.ColorSetEnum backColor,
            OSkinManager.ColorSetEnum selectedForeColor, OSkinManager.ColorSetEnum selectedBackColor)
        {
            ForeColor = foreColor;
            BackColor = backColor;
            SelectedForeColor = selectedForeColor;
            SelectedBackColor = selectedBackColor;
        }

        public OSkinManager.ColorSetEnum ForeColor { get; private set; }

        public OSkinManager.ColorSetEnum BackColor { get; private set; }

        public OSkinManager.ColorSetEnum SelectedForeColor { get; private set; }

        public OSkinManager.ColorSetEnum SelectedBackColor { get; private set; }
    }

    /// <summary>Number format of the cell; FormatString is a composite format such as "{0:N2}".</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CellNumberDisplayFormatAttribute : Attribute
    {
        public CellNumberDisplayFormatAttribute(NumberDisplayFormat format)
            : this(format, null, RoundMode.Default)
        {
        }

        public CellNumberDisplayFormatAttribute(NumberDisplayFormat format, string formatString)
            : this(format, formatString, RoundMode.Default)
        {
        }

        public CellNumberDisplayFormatAttribute(NumberDisplayFormat format, string formatString, RoundMode roundMode)
        {
            Format = format;
            FormatString = formatString;
            RoundMode = roundMode;
        }

        public NumberDisplayFormat Format { get; private set; }

        public string FormatString { get; private set; }

        public RoundMode RoundMode { get; private set; }
    }

    /// <summary>
    /// The cell shows DisplayField of the record that the cache table TableType finds by the
    /// cell's value (its GetPK(key, false)).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CellTranslateAttribute : Attribute
    {
        public CellTranslateAttribute(Type tableType, string displayField, string[] keyFields)
            : this(tableType, displayField, keyFields, new Type[0])
        {
        }

        public CellTranslateAttribute(Type tableType, string displayField, string[] keyFields, Type[] keyTypes)
        {
            TableType = tableType;
            DisplayField = displayField;
            KeyFields = keyFields;
            KeyTypes = keyTypes;
        }

        public Type TableType { get; private set; }

        public string DisplayField { get; private set; }

        public string[] KeyFields { get; private set; }

        public Type[] KeyTypes { get; private set; }
    }

    /// <summary>
    /// The cell shows the name that the data dictionary DictionaryNo gives the cell's code.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CellDictionaryAttribute : Attribute
    {
        public CellDictionaryAttribute(int dictionaryNo)
            : this(dictionaryNo, new string[0], new string[0])
        {
        }

        public CellDictionaryAttribute(int dictionaryNo, string[] includeCodes)
            : this(dictionaryNo, includeCodes, new string[0])
        {
        }

        public CellDictionaryAttribute(int dictionaryNo, string[] includeCodes, string[] excludeCodes)
        {
            DictionaryNo = dictionaryNo;
            IncludeCodes = includeCodes ?? new string[0];
            ExcludeCodes = excludeCodes ?? new string[0];
        }

        public int DictionaryNo { get; private set; }

        public string[] IncludeCodes { get; private set; }

        public string[] ExcludeCodes { get; private set; }
    }

    /// <summary>The cell carries a status image next to its text.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CellCustomImageAttribute : Attribute
    {
    }

    /// <summary>The cell is coloured by the entrust direction (buy / sell).</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class EntrustDirectionCellColorAttribute : Attribute
    {
    }

    /// <summary>Whether the grid column is shown when the operator works with combis.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnShowSupportComboFloorAttribute : Attribute
    {
        public ColumnShowSupportComboFloorAttribute(bool showWithCombi)
        {
            ShowWithCombi = showWithCombi;
        }

        public bool ShowWithCombi { get; private set; }
    }

    /// <summary>Whether the tree column is shown when the operator works with combis.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TreeColumnShowSupportComboFloorAttribute : Attribute
    {
        public TreeColumnShowSupportComboFloorAttribute(bool showWithCombi)
        {
            ShowWithCombi = showWithCombi;
        }

        public bool ShowWithCombi { get; private set; }
    }

    /// <summary>Whether a tree builds a column for the property.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class TreeBrowsableAttribute : Attribute
    {
        public TreeBrowsableAttribute(bool browsable)
        {
            Browsable = browsable;
        }

        public bool Browsable { get; private set; }
    }

    /// <summary>The cell is a progress value between Minimum and Maximum.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ColumnProgressBarAttribute : Attribute
    {
        public ColumnProgressBarAttribute(bool showText, int minimum, int maximum)
        {
            ShowText = showText;
            Minimum = minimum;
            Maximum = maximum;
        }

        public bool ShowText { get; private set; }

        public int Minimum { get; private set; }

        public int Maximum { get; private set; }
    }
}
