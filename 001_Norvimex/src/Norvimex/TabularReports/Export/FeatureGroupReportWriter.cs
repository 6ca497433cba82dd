/*
 * Writes feature-group blocks into an Excel workbook through ClosedXML. FeatureGroupHeaderWriter
 * writes a bold label column, then one coloured header cell per template property, in row 1 of
 * Worksheet2, and groups those property columns. FeatureGroupReportWriter fills one row for one
 * element by matching each property's template name against the report's column names. Values are
 * classified by StereotypeMatcher and stored as numbers or dates where they parse, or as text
 * otherwise. Numeric columns are registered in the report's ColorScales once per property through
 * its Flagged marker, and ColumnWidthCalculator supplies the header widths.
 */
namespace Norvimex.TabularReports.Export
{
    using App.DiagramMaintenance;
    using EA;
    using FeatureGroups;
    using Hierarchy;
    using Norvimex.TabularReports.Report;
    using Norvimex.TabularReports.Template;
    using System;
    using System.Collections.Generic;

    internal class FeatureGroupHeaderWriter : FeatureGroupHeader
    {
        internal OverviewFeatureGroupTemplate featureGroup;

        internal FeatureGroupHeaderWriter(FeatureGroupTemplate fgt)
        {
            // The cast throws InvalidCastException when fgt is not an
            // OverviewFeatureGroupTemplate.
            this.featureGroup = (OverviewFeatureGroupTemplate) fgt;
        }

        /// <summary>
        /// columnIndex is a 1-based Excel column that moves past every column written, and
        /// columnGroupStart ends at the first property column. Example: starting at 5 with three
        /// properties, the label goes in column 5, the properties in 6–8, columnIndex returns as 9,
        /// and columns 6 to 8 are grouped.
        /// </summary>
        internal override bool Populate(ExcelReport tabularReport, ref int columnIndex, ref int columnGroupStart)
        {
            ClosedXML.Excel.IXLWorksheet sheet = tabularReport.Worksheet2;
            sheet.Cell(1, columnIndex).SetValue<string>(this.featureGroup.HeaderName + ":").Style.Font.Bold = true;
            sheet.Column(columnIndex++).Width = 3.14;
            columnGroupStart = columnIndex;
            // One colour is read per group and applied to every property header cell in it.
            ColorValue color = this.featureGroup.BackgroundColor;
            foreach (TemplateProperty property in this.featureGroup.Properties)
            {
                sheet.Cell(1, columnIndex).SetValue<string>(property.TemplatePropertyName).Style.Fill.SetBackgroundColor(ClosedXML.Excel.XLColor.FromArgb(color.Red, color.Green, color.Blue));
                sheet.Column(columnIndex++).Width = ColumnWidthCalculator.GetColumnWidth(property.Prefix);
            }
            sheet.Columns(columnGroupStart, columnIndex - 1).Group();
            return true;
        }
    }

    internal class FeatureGroupReportWriter : FeatureGroupReport
    {
        internal OverviewFeatureGroupTemplate featureGroup;

        internal FeatureGroupReportWriter(EA.Element element, FeatureGroupTemplate fgt)
        {
            this.reportedElement = element;
            this.featureGroup = (OverviewFeatureGroupTemplate) fgt;
        }

        /// <summary>
        /// rowIndex is only read and never advanced, so the caller moves between rows. A property
        /// with an empty value or no matching column leaves its cell untouched, and an exception
        /// while writing one property skips just that property.
        /// </summary>
        internal override bool Populate(ExcelReport tabularReport, ClosedXML.Excel.IXLWorksheet sheet, ref int rowIndex)
        {
            bool bSkipRightAlign;
            DateTime time;
            List<string> columnNames = tabularReport.ColumnNames;
            foreach (TemplateProperty property in this.featureGroup.Properties)
            {
                try
                {
                    string prefix = property.Prefix;
                    string value = ElementProperties.GetElementPropertyValue(this.reportedElement, prefix, out bSkipRightAlign);
                    if (string.IsNullOrEmpty(value))
                    {
                        continue;
                    }
                    string columnName = property.TemplatePropertyName;
                    if (columnNames.Contains(columnName))
                    {
                        // ColumnNames is 0-based while Excel columns are 1-based. A name at list
                        // index 0 therefore lands in column 1 (A).
                        int index = columnNames.IndexOf(columnName) + 1;
                        ClosedXML.Excel.IXLCell cell = sheet.Cell(rowIndex, index);
                        switch (StereotypeMatcher.DetectCellValueType(value))
                        {
                            case StereotypeMatcher.CellValueType.System_Int32:
                                int num3;
                                // Parsed with the invariant culture. A value that fails to parse,
                                // for example because it is beyond Int32 range, is stored as the
                                // original text.
                                if (int.TryParse(value, System.Globalization.NumberStyles.Integer, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, out num3))
                                {
                                    cell.Value = num3;
                                }
                                else
                                {
                                    cell.Value = value;
                                }
                                // Flagged is stored on the template property, so a column is added
                                // to ColorScales on the first numeric row only, not again for each
                                // later row.
                                if (!property.Flagged)
                                {
                                    tabularReport.ColorScales.Add(cell.Address.ColumnLetter, property);
                                    property.Flagged = true;
                                }
                                break;

                            case StereotypeMatcher.CellValueType.System_Double:
                            {
                                double num;
                                double num2;
                                // Tries invariant culture first, so "1,234.5" reads as 1234.5,
                                // then uses the current culture for values such as "1234,5"
                                // without a point on a comma-decimal system.
                                if ((System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator != "," || value.Contains(".")) && double.TryParse(value, System.Globalization.NumberStyles.AllowLeadingWhite | System.Globalization.NumberStyles.AllowTrailingWhite | System.Globalization.NumberStyles.AllowLeadingSign | System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowThousands | System.Globalization.NumberStyles.AllowExponent, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, out num2))
                                {
                                    cell.Value = num2;
                                }
                                else if (double.TryParse(value, out num))
                                {
                                    cell.Value = num;
                                }
                                else
                                {
                                    // Text that neither parse accepts is stored as a string, but
                                    // the column is still registered for colour scaling below.
                                    cell.Value = value;
                                }
                                if (!property.Flagged)
                                {
                                    tabularReport.ColorScales.Add(cell.Address.ColumnLetter, property);
                                    property.Flagged = true;
                                }
                                break;
                            }
                            case StereotypeMatcher.CellValueType.System_DateTime:
                                // Tries the invariant culture first and the current culture
                                // second. Date columns are never added to ColorScales.
                                if (DateTime.TryParse(value, (IFormatProvider) System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out time))
                                {
                                    cell.Value = time;
                                }
                                else if (DateTime.TryParse(value, out time))
                                {
                                    cell.Value = time;
                                }
                                else
                                {
                                    cell.Value = value;
                                }
                                break;

                            default:
                                cell.Value = value;
                                break;
                        }
                        // Right alignment applies to every written cell, whether number, date or
                        // text. It is skipped only when the value lookup sets bSkipRightAlign or
                        // the property counts as long text.
                        if (!bSkipRightAlign && !ExtraProperties.PropertyNameRules.IsLongTextProperty(prefix))
                        {
                            cell.Style.Alignment.SetHorizontal(ClosedXML.Excel.XLAlignmentHorizontalValues.Right);
                        }
                    }
                    continue;
                }
                catch (Exception)
                {
                    continue;
                }
            }
            return true;
        }
    }

    internal class ColumnWidthCalculator
    {
        /// <summary>
        /// Matches the name case-insensitively through ToLower. For example, "Name" becomes "name"
        /// and gets 55.14. Unlisted names get 55.14 if they are long-text properties and 10.57
        /// otherwise. A null argument throws NullReferenceException at ToLower.
        /// </summary>
        internal static double GetColumnWidth(string sFriendlyPropName)
        {
            switch (sFriendlyPropName.ToLower())
            {
                case "guid":
                    return 2.86;

                case "name":
                    return 55.14;

                case "alias":
                    return 24.29;

                case "notes":
                    return 24.29;

                case "modified":
                    return 30.0;

                case "phase":
                    return 24.29;

                case "priority":
                    return 24.29;

                case "code":
                    return 8.14;

                case "1 to-be":
                    return 2.0;

                case "2 transition":
                    return 2.0;

                case "3 as-is":
                    return 2.0;

                case "isr_privacy":
                    return 2.0;

                case "isr_confidentiality":
                    return 2.0;

                case "isr_integrity":
                    return 2.0;

                case "isr_availability":
                    return 2.0;

                case "isr_non_repudiation":
                    return 2.0;
            }
            if (ExtraProperties.PropertyNameRules.IsLongTextProperty(sFriendlyPropName))
            {
                return 55.14;
            }
            return 10.57;
        }
    }
}
