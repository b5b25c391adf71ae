using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows;
using System.Data.Odbc;
using System.Collections.Generic;
using System.Resources;
using TELRIVIA.MLV5.Common.Table.Data;


namespace TELRIVIA.MLV5.Common.Table
{
    /// <summary>
    /// Provides table related methods.
    /// </summary>
    public class Library
    {
        /// <summary>
        /// Constructs the SQL query string that uses for searching.
        /// </summary>
        /// <param name="sTableName">Table Name</param>
        /// <param name="oFieldSetting">Odbc Field Item.</param>
        /// <param name="bIsExcel">true If using excel driver; otherwise, false.</param>
        /// <param name="eInputType">Matching condition separation of input value.</param>
        /// <param name="sQuoteText">Quote text.</param>
        /// <returns>Query string.</returns>
        public static string CreateQueryStringForTableSerch(string sTableName, ArrayOfOdbcFieldItem oFieldSetting, bool bIsExcel, EnumInputType eInputType, string sQuoteText)
        {
            // Initialize.
            StringBuilder oQueryString = new StringBuilder();
            // The selected columns are the named value fields: every named field except the
            // conversion-value key and the range-end field.
            oQueryString.Append("SELECT ");

            // Set field name.
            List<string> listInputValuePrintFieldNames = oFieldSetting.Where(oItem => (!string.IsNullOrEmpty(oItem.FieldName)) && (oItem.Number != EnumTableFieldNumber.ConversionValue) && (oItem.Number != EnumTableFieldNumber.ConversionRange)).Select(oItem => oItem.FieldName).ToList();
            for (int nListIndex = 0; nListIndex < listInputValuePrintFieldNames.Count; nListIndex++)
            {
                if (nListIndex != 0)
                {
                    oQueryString.Append(", ");
                }
                oQueryString.Append(LibOdbc.ConvertFieldNameForQuery(listInputValuePrintFieldNames[nListIndex], sTableName, bIsExcel, sQuoteText));
            }

            // Set table name.
            oQueryString.Append(" FROM ");
            oQueryString.Append(LibOdbc.ConvertTableNameForQuery(sTableName, bIsExcel));

            // query string when the table is connected.
            oQueryString.Append(" WHERE ");
            // set input number.
            string sInputValueKey;
            // For the default input type, the %1 placeholder is left unquoted, as for a number;
            // for other types it is wrapped in single quotes, as for text.
            if (eInputType == default(EnumInputType))
            {
                sInputValueKey = "%1";
            }
            else
            {
                // The quotes are only placed around the placeholder, so quotes inside the value
                // that later replaces %1 are not escaped here.
                sInputValueKey = "'%1'";
            }

            // Set key name.
            List<string> listInputValueKeyFieldNames = oFieldSetting.Where(oItem => (!string.IsNullOrEmpty(oItem.FieldName)) && (oItem.Number == EnumTableFieldNumber.ConversionValue)).Select(oItem => oItem.FieldName).ToList();
            List<string> listInputValueRangeFieldNames = oFieldSetting.Where(oItem => (!string.IsNullOrEmpty(oItem.FieldName)) && (oItem.Number == EnumTableFieldNumber.ConversionRange)).Select(oItem => oItem.FieldName).ToList();

            if (listInputValueRangeFieldNames.Count < 1)
            {
                oQueryString.Append(LibOdbc.ConvertFieldNameForQuery(listInputValueKeyFieldNames[0], sTableName, bIsExcel, sQuoteText));
                oQueryString.Append(" = ");
                oQueryString.Append(sInputValueKey);
            }
            else
            {
                // A range field switches the condition to "key <= %1 AND %1 <= rangeEnd", for
                // example "Low <= 5 AND 5 <= High".
                oQueryString.Append(LibOdbc.ConvertFieldNameForQuery(listInputValueKeyFieldNames[0], sTableName, bIsExcel, sQuoteText));
                oQueryString.Append(" <= ");
                oQueryString.Append(sInputValueKey);
                oQueryString.Append(" AND ");
                oQueryString.Append(sInputValueKey);
                oQueryString.Append(" <= ");
                oQueryString.Append(LibOdbc.ConvertFieldNameForQuery(listInputValueRangeFieldNames[0], sTableName, bIsExcel, sQuoteText));
            }

            return oQueryString.ToString();
        }

        /// <summary>
        /// Constructs the SQL query string that uses for previewing.
        /// </summary>
        /// <param name="sTableName">Table Name</param>
        /// <param name="oFieldSetting">Odbc Field Item.</param>
        /// <param name="bIsExcel">true If using excel driver; otherwise, false.</param>
        /// <param name="sQuoteText">Quote text.</param>
        /// <returns>Query string.</returns>
        public static string CreateQueryStringForPreview(string sTableName, ArrayOfOdbcFieldItem oFieldSetting, bool bIsExcel, string sQuoteText)
        {
            // Initialize.
            StringBuilder oQueryString = new StringBuilder();
            oQueryString.Append("SELECT ");

            // Set field name.
            List<string> listFieldNames = oFieldSetting.Where(oItem => (!string.IsNullOrEmpty(oItem.FieldName))).Select(oItem => oItem.FieldName).ToList();
            for (int nListIndex = 0; nListIndex < listFieldNames.Count; nListIndex++)
            {
                if (nListIndex != 0)
                {
                    oQueryString.Append(", ");
                }
                oQueryString.Append(LibOdbc.ConvertFieldNameForQuery(listFieldNames[nListIndex], sTableName, bIsExcel, sQuoteText));
            }

            // Set table name.
            oQueryString.Append(" FROM ");
            oQueryString.Append(LibOdbc.ConvertTableNameForQuery(sTableName, bIsExcel));

            return oQueryString.ToString();
        }

        /// <summary>
        /// Change table type to MLTable Compatible.
        /// </summary>
        /// <param name="oTables">Table</param>
        /// <param name="oException">Exception</param>
        public static void ChangeTableTypeToMLTableCompatible(ArrayOfTable oTables, out Exception oException)
        {
            oException = null;

            if (oTables == null)
            {
                return;
            }

            // Failures are returned through oException rather than thrown, so the caller must
            // check it; tables already changed before the failure stay changed.
            try
            {
                // Convert Excel Table type to ML table
                foreach (Data.Table oTable in oTables)
                {
                    if (oTable.Type == EnumTableType.Excel)
                    {
                        oTable.Type = EnumTableType.ML;
                    }
                }
            }
            catch (Exception exception)
            {
                oException = exception;
            }
        }
    }
}
