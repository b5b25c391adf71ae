/*
 * Links input definitions to the template's tables and check tables by loading, clearing and
 * renaming the reference-value lists stored on each input. Each setter selects inputs from
 * GetInputObjectList(EnumInputType.Input) whose settings name a given table. It finds that table
 * in the template through a new manager, then runs each input's settings through a system object's
 * InitializeData and GetData. The update methods rename the link on matching inputs and reload
 * only when the data source or query changed. The list methods gather the distinct table names
 * used by a set of inputs and return the matching template tables.
 */
#region NameSpace
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using System.Linq;
using TELRIVIA.MLV5.Common.Input;
using TELRIVIA.MLV5.Common.Input.Data;
using TELRIVIA.MLV5.Common.Printer;
using TELRIVIA.MLV5.Common.Table;
using TELRIVIA.MLV5.Common.Table.Data;
using TELRIVIA.MLV5.Common.CheckTable;
using TELRIVIA.MLV5.Common.CheckTable.Data;
using TELRIVIA.MLV5.Common.Printer.Data;
#endregion

namespace TELRIVIA.MLV5.Common.InputSetting
{
    public abstract partial class ManagerBase : Input.ManagerBase
    {
        /// <summary>
        /// <para>Get InputObject List.</para>
        /// <para>Object List can be <see cref="Input.Data.Input"/> or <see cref="Font"/></para><br/>
        /// </summary>
        /// <typeparam name="T">Type of InputObject</typeparam>
        /// <returns>List of InputObject</returns>
        new public List<T> GetInputObjectList<T>()
        {
            List<T> oReturn = new List<T>();
            List<InputObject> oList = GetInputObjectList(EnumInputType.All);

            // The runtime type test keeps only objects assignable to T, so asking for a type with
            // no instances returns an empty list rather than failing.
            foreach (InputObject oObject in oList.FindAll(oObject => oObject is T))
            {
                oReturn.Add((T)Convert.ChangeType(oObject, typeof(T)));
            }

            return oReturn;
        }
        /*set Table referance*/
        #region Table Reference Setting
        /// <summary>
        /// Check Table was Selected  
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool CheckTableReferance(string table)
        {
            // Membership is decided against the template's table list read with the current
            // template format; the comparison is exact and case-sensitive, and the first match
            // returns true.
            TableManager oManager = new TableManager();
            TableSystem oSystem = new TableSystem();
            oManager.TableFomat = this.oTempFormat;
            var oTB = oManager.GetTableList(this.oTemplate.Table);
            foreach (Table.Data.Table item in oTB)
            {
                if (item.Name == table)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Set Table reference    
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool SetTableReferance(string table)
        {
            // Function inputs are excluded, and only inputs with table display switched on that
            // point at this table name are reloaded; if none do, the method returns false before
            // any table lookup.
            List<InputObject> InputObject_List = GetInputObjectList(EnumInputType.Input).FindAll(l => (l as Input.Data.Input).InputType != EnumInputType.Function
                 && (l as Input.Data.Input).TableDisplaySettings.IsTableDisplay && (l as Input.Data.Input).TableDisplaySettings.TableName == table);
            if (InputObject_List.Count == 0)
            {
                return false;
            }

            TableManager oManager = new TableManager();
            TableSystem oSystem = new TableSystem();

            oManager.TableFomat = this.oTempFormat;
            // Only the first table with this name is used if the template holds several.
            var oTables = oManager.GetTableList(this.oTemplate.Table).FindAll(t => t.Name == table);
            if (oTables.Count == 0)
            {
                return false;
            }

            // A data source beginning with "*" is given the manager's font list; any other source
            // gets an empty font list.
            oSystem.FontData = oTables[0].SqliteDataSource.StartsWith("*") ? this.oFontList : new List<Font.Data.Font>();

            // The same system object is reused, so InitializeData must run before GetData for
            // every input. A failed initialization returns false at once: inputs already handled
            // keep their new references, and later ones keep their old ones.
            foreach (InputObject oInputObject in InputObject_List)
            {
                Input.Data.Input oInput = (oInputObject as Input.Data.Input);
                if (!oSystem.InitializeData(oInput.TableDisplaySettings))
                {
                    return false;
                }
                oInput.TableDisplaySettings.TableDisplaySettingsVariables.TableReferences = oSystem.GetData(oInput.TableDisplaySettings.TableColumn);
            }
            return true;
        }
        /// <summary>
        /// Clear Table Reference
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool ClearTableReferance(string table)
        {
            // Same selection as SetTableReferance; each match gets a new empty list, while the
            // table itself and the input's TableName stay as they are.
            List<InputObject> InputObject_List = GetInputObjectList(EnumInputType.Input).FindAll(l => (l as Input.Data.Input).InputType != EnumInputType.Function
                 && (l as Input.Data.Input).TableDisplaySettings.IsTableDisplay && (l as Input.Data.Input).TableDisplaySettings.TableName == table);
            if (InputObject_List.Count == 0)
            {
                return false;
            }

            foreach (InputObject oInputObject in InputObject_List)
            {
                Input.Data.Input oInput = (oInputObject as Input.Data.Input);
                oInput.TableDisplaySettings.TableDisplaySettingsVariables.TableReferences = new List<string>();
            }
            return true;
        }
        /// <summary>
        /// Update Table Reference 
        /// </summary>
        /// <param name="oOldTable"></param>
        /// <param name="oNewTable"></param>
        /// <returns></returns>
        public bool UpdateTableReferance(Table.Data.Table oOldTable, Table.Data.Table oNewTable)
        {
            // Selects inputs linked by the Table reference type to the old table's name; enum
            // values are compared as integers.
            List<InputObject> oInputObjectList = GetInputObjectList(EnumInputType.Input).FindAll(oObject => (int)oObject.InputObjectType == (int)Input.EnumInputObjectType.Input
                                                  && (oObject as Input.Data.Input).TableDisplaySettings.IsTableDisplay
                                                  && (int)(oObject as Input.Data.Input).TableDisplaySettings.TableReference == (int)Input.EnumReferenceType.Table
                                                  && (oObject as Input.Data.Input).TableDisplaySettings.TableName.Equals(oOldTable.Name));

            // Renaming happens first because SetTableReferance below finds inputs by the new name.
            // Passing a null new table sets the name to empty, which unlinks the inputs.
            oInputObjectList.ForEach(l => (l as Input.Data.Input).TableDisplaySettings.TableName = oNewTable == null ? string.Empty : oNewTable.Name);

            // A pure rename keeps the loaded references; reload happens only when source or query
            // differ. Example: old "A" and new "B" with the same source and query just relabel; a
            // changed query also calls SetTableReferance("B"). Its result is ignored, so this
            // method returns true.
            if (oNewTable != null && (!oOldTable.SqliteDataSource.Equals(oNewTable.SqliteDataSource) || oOldTable.Query != oNewTable.Query))
            {
                SetTableReferance(oNewTable.Name);
            }

            return true;
        }
        /// <summary>
        /// Get Table Display Table List 
        /// </summary>
        /// <param name="oInputs"></param>
        /// <returns></returns>
        public List<Table.Data.Table> GetTableDisplayTableList(List<InputObject> oInputs)
        {
            // Reads the template's tables without setting a table format, unlike the other lookups
            // here.
            TableManager oManager = new TableManager();
            IList<Table.Data.Table> oTableList = oManager.GetTableList(this.oTemplate.Table);

            List<string> oTableNameList = new List<string>();

            // The loop casts every element to Input.Data.Input, so the list must contain only such
            // objects.
            foreach (Input.Data.Input oInput in oInputs)
            {
                // Skips inputs without table display, with a reference type other than Table, with
                // no table name, or whose name is already collected, so each name is listed once.
                if (oInput.TableDisplaySettings.IsTableDisplay == false || (int)oInput.TableDisplaySettings.TableReference != (int)EnumReferenceType.Table
                    || string.IsNullOrEmpty(oInput.TableDisplaySettings.TableName) || oTableNameList.Contains(oInput.TableDisplaySettings.TableName))
                {
                    continue;
                }

                oTableNameList.Add(oInput.TableDisplaySettings.TableName);
            }

            // Results follow the template's table order, and names with no matching table are
            // dropped. Example: inputs naming "A", "A" and "B" give names [A, B] and return the
            // template's A and B tables.
            return oTableList.ToList().FindAll(OTL => oTableNameList.Contains(OTL.Name));
        }
        #endregion


        /*Check Table refrencing setting*/
        #region Check Table Reference
        /// <summary>
        /// Check Table was Selected 
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool CheckRefrencingCheckTable(string table)
        {
            // Check-table counterpart of CheckTableReferance, reading the template's check tables
            // with the template format.
            CheckTableManager oManager = new CheckTableManager();
            CheckTableSystem oSystem = new CheckTableSystem();
            oManager.CheckTableFomat = this.oTempFormat;
            var oTB = oManager.GetCheckTableList(this.oTemplate.CheckTable);
            foreach (CheckTable.Data.CheckTable item in oTB)
            {
                if (item.Name == table)
                    return true;
            }

            return false;
        }
        /// <summary>
        /// Set Check table reference  
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool SetCheckTableReferance(string table)
        {
            // Selects non-function inputs with input checking on whose other-check type is
            // CheckTable and whose check-table settings name this table; returns false when none
            // match.
            List<InputObject> InputObject_List = GetInputObjectList(EnumInputType.Input).FindAll(l => (l as Input.Data.Input).InputType != EnumInputType.Function
                 && (l as Input.Data.Input).InputCheckSettings.IsInputCheck && (l as Input.Data.Input).InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable && ((l as Input.Data.Input).InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings).CheckTableName == table);
            if (InputObject_List.Count == 0)
            {
                return false;
            }
            TableManager oManager = new TableManager();
            TableSystem oSystem = new TableSystem();

            CheckTableManager cmanager = new CheckTableManager();
            CheckTableSystem csystem = new CheckTableSystem();
            // Check tables here are read with the check-table format, not the template format used
            // by CheckRefrencingCheckTable.
            cmanager.CheckTableFomat = this.oCheckTableFormat;

            var oTables = cmanager.GetCheckTableList(this.oTemplate.CheckTable).FindAll(t => t.Name == table);
            if (oTables.Count == 0)
            {
                return false;
            }

            // Same font rule as for display tables: a "*" data source gets the font list, others
            // get an empty one.
            csystem.FontData = oTables[0].SqliteDataSource.StartsWith("*") ? this.oFontList : new List<Font.Data.Font>();

            foreach (InputObject oInputObject in InputObject_List)
            {
                Input.Data.Input oInput = (oInputObject as Input.Data.Input);
                CheckTableSettings Checktableref = oInput.InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings;
                // An initialization failure stops the loop and returns false, leaving earlier
                // inputs updated and later ones unchanged.
                if (!csystem.InitializeData(Checktableref))
                {
                    return false;
                }
                // The column named in the input's settings selects which values become that
                // input's check-table references.
                Checktableref.CheckTableVariable.CheckTableReferences = csystem.GetData(Checktableref.CheckTableColumn);
            }
            return true;
        }
        /// <summary>
        /// Clear Check Table Reference
        /// </summary>
        /// <param name="table"></param>
        /// <returns></returns>
        public bool ClearCheckTableReferance(string table)
        {
            // Uses the same selection as SetCheckTableReferance and replaces each match's
            // references with an empty list; the check-table name is kept.
            List<InputObject> InputObject_List = GetInputObjectList(EnumInputType.Input).FindAll(l => (l as Input.Data.Input).InputType != EnumInputType.Function
                 && (l as Input.Data.Input).InputCheckSettings.IsInputCheck && (l as Input.Data.Input).InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable && ((l as Input.Data.Input).InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings).CheckTableName == table);
            if (InputObject_List.Count == 0)
            {
                return false;
            }

            foreach (InputObject oInputObject in InputObject_List)
            {
                Input.Data.Input oInput = (oInputObject as Input.Data.Input);
                CheckTableSettings cheeckref = (oInput.InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings);
                cheeckref.CheckTableVariable.CheckTableReferences = new List<string>();
            }
            return true;
        }
        /// <summary>
        /// Update Check Table Reference 
        /// </summary>
        /// <param name="oOldTable"></param>
        /// <param name="oNewTable"></param>
        /// <returns></returns>
        public bool UpdateCheckTableReferance(CheckTable.Data.CheckTable oOldTable, CheckTable.Data.CheckTable oNewTable)
        {
            // In addition to the check-table filters, the settings must use the Table reference
            // type and name the old table.
            List<InputObject> oInputObjectList = GetInputObjectList(EnumInputType.Input).FindAll(oObject => (int)oObject.InputObjectType == (int)Input.EnumInputObjectType.Input
                                         && (oObject as Input.Data.Input).InputCheckSettings.IsInputCheck
                                         && (oObject as Input.Data.Input).InputCheckSettings.OtherCheckType == EnumOtherCheckType.CheckTable
                                         && (int)((oObject as Input.Data.Input).InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings).CheckTableReference == (int)Input.EnumReferenceType.Table
                                         && ((oObject as Input.Data.Input).InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings).CheckTableName.Equals(oOldTable.Name));

            // Renamed before the reload below, which selects inputs by the new name; a null new
            // table clears the name.
            oInputObjectList.ForEach(l => ((l as Input.Data.Input).InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings).CheckTableName = (oNewTable == null ? string.Empty : oNewTable.Name));

            // Reloads only when the data source or query changed, ignores the reload result, and
            // always returns true.
            if (oNewTable != null && (!oOldTable.SqliteDataSource.Equals(oNewTable.SqliteDataSource) || oOldTable.Query != oNewTable.Query))
            {
                SetCheckTableReferance(oNewTable.Name);
            }

            return true;
        }
        /// <summary>
        /// Get Check Table List 
        /// </summary>
        /// <param name="oInputs"></param>
        /// <returns></returns>
        public List<CheckTable.Data.CheckTable> GetCheckTableReferanceTableList(List<InputObject> oInputs)
        {
            CheckTableManager oManager = new CheckTableManager();
            IList<CheckTable.Data.CheckTable> oTableList = oManager.GetCheckTableList(this.oTemplate.CheckTable);

            List<string> oTableNameList = new List<string>();

            foreach (Input.Data.Input oInput in oInputs)
            {
                // Skips inputs with checking off, no other-check type, settings that are not
                // CheckTableSettings, a None reference type, an empty name, or a name already
                // collected.
                if (oInput.InputCheckSettings.IsInputCheck == false || oInput.InputCheckSettings.OtherCheckType == EnumOtherCheckType.None || !(oInput.InputCheckSettings.OtherCheckTypeSettings is CheckTableSettings) || ((oInput.InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings)).CheckTableReference == EnumReferenceType.None
                    || string.IsNullOrEmpty(((oInput.InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings)).CheckTableName) || oTableNameList.Contains(((oInput.InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings)).CheckTableName))
                {
                    continue;
                }

                oTableNameList.Add(((oInput.InputCheckSettings.OtherCheckTypeSettings as CheckTableSettings)).CheckTableName);
            }

            // Returns template check tables named by at least one input, in template order;
            // unknown names are dropped.
            return oTableList.ToList().FindAll(OTL => oTableNameList.Contains(OTL.Name));
        }
        #endregion
    }
}
