/*
 * Moves one time-bucket record between the dsFlds DataSet and this page's controls, and sends the
 * record through objOMan as XML. FnRetriveFromDs fills the controls from the first row of each
 * table, and FnClearDataset blanks those same columns. FnShowNonKeyFlds switches between key-entry
 * mode and detail mode by enabling the key and non-key controls with opposite values.
 * FnExecuteValues, FnPrintValues, FnUIEventRtnFuncs and FnPageInitFuncs serialize ColnEntVar and
 * dsFlds and send them to objOMan. Each then writes the reply back into those same objects by
 * reference and calls FnExecuteTask, which turns the pipe-separated evTaskName value into startup
 * script and server-side task calls.
 */
using System;
using System.Web.UI;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;

namespace PELROBEX
{
    public partial class UL_TimeBucketEnt_View : System.Web.UI.Page
    {
        #region " FnRetriveFromDs "
        /// <summary>
        /// Fills the status labels and input controls from dsFlds, then passes the whole dataset to
        /// FnGetOMTaskGroup, and returns null. Before each read it appends a blank row to any empty
        /// table, so that indexing Rows[0] cannot throw on an empty result set.
        /// </summary>
        public object FnRetriveFromDs()
        {
            try
            {
                // The four status spans take their text from the ev-prefixed column values and not
                // from a dataset table, so they are filled even when the record tables are empty.
                sbRecStatus.InnerText = FnRtnColValue("evRecStatus");
                sbRecModifiedStatus.InnerText = FnRtnColValue("evRecModifiedStatus");
                sbModifiedBy.InnerText = FnRtnColValue("evModifiedBy");
                sbModifiedDate.InnerText = FnRtnColValue("evModifiedDate");
                // A freshly added NewRow holds no stored values, so every field read below goes
                // through FnChkDBNull with the "String" hint before conversion.
                if (dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Count <= 0)
                {
                    dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Add(dsFlds.Tables["PELROBEX_tTimeBktEnt"].NewRow());
                }
                var dRow = dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows[0];
                TXTTimeBktID.Text = Conversions.ToString(FnChkDBNull(dRow["TimeBktID"], "String"));
                VLBPurpose.Text = Conversions.ToString(FnChkDBNull(dRow["Purpose"], "String"));
                VLBLowerLmtYrs.Text = Conversions.ToString(FnChkDBNull(dRow["LowerLmtYrs"], "String"));
                VLBUpperLmtYrs.Text = Conversions.ToString(FnChkDBNull(dRow["UpperLmtYrs"], "String"));
                VLBLowerLmtMns.Text = Conversions.ToString(FnChkDBNull(dRow["LowerLmtMns"], "String"));
                VLBUpperLmtMns.Text = Conversions.ToString(FnChkDBNull(dRow["UpperLmtMns"], "String"));
                VLBLowerLmtDays.Text = Conversions.ToString(FnChkDBNull(dRow["LowerLmtDays"], "String"));
                VLBUpperLmtDays.Text = Conversions.ToString(FnChkDBNull(dRow["UpperLmtDays"], "String"));
                // Description is the only field that passes through objEncoder.Decode before it is
                // shown. The other fields are displayed as converted.
                MULDescription.Text = objEncoder.Decode(Conversions.ToString(FnChkDBNull(dRow["Description"], "String")));
                VLBSeqNo.Text = Conversions.ToString(FnChkDBNull(dRow["SeqNo"], "String"));
                // Setting the local to null only drops this method's reference; the row itself
                // stays in the table.
                dRow = null;
                if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
                {
                    dsFlds.Tables["TBLCONTROL"].Rows.Add(dsFlds.Tables["TBLCONTROL"].NewRow());
                }
                var dRowControl = dsFlds.Tables["TBLCONTROL"].Rows[0];
                // OprBrID goes into a hidden field, so it is posted back with the form even though
                // the user never sees it.
                HDNOprBrID.Value = Conversions.ToString(FnChkDBNull(dRowControl["OprBrID"], "String"));
                dRowControl = null;
                if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
                {
                    dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dsFlds.Tables["TBLCONTROLDEF"].NewRow());
                }
                var dRowControlDef = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
                HDN_HDU_PK_ID.Value = Conversions.ToString(FnChkDBNull(dRowControlDef["HDU_PK_ID"], "String"));
                HDN_URL.Value = Conversions.ToString(FnChkDBNull(dRowControlDef["URL"], "String"));
                HdnDynTlBrChange.Value = Conversions.ToString(FnChkDBNull(dRowControlDef["DynTlBrChange"], "String"));
                dRowControlDef = null;
                // TBLOMTASK also gets a guaranteed first row, but its columns are not read here;
                // FnGetOMTaskGroup receives the entire dataset instead.
                if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
                {
                    dsFlds.Tables["TBLOMTASK"].Rows.Add(dsFlds.Tables["TBLOMTASK"].NewRow());
                }
                FnGetOMTaskGroup(dsFlds);
            }
            catch (Exception exc)
            {
                // A bare throw rethrows with the original stack trace, and exc is never read.
                throw;
            }
            // For an object return type, default is null, so callers get no value from this
            // method.
            return default;
        }
        #endregion
        #region " FnClearParentFrmCtls "
        public object FnClearParentFrmCtls()
        {
        {
                try
                {
                }
                catch (Exception exc)
                {
                    throw;
                }
                return default;
            }
        }
        #endregion
        #region " FnClearCtls "
        /// <summary>
        /// Blanks only the non-key controls and the hidden fields. TXTTimeBktID is cleared
        /// separately by FnClearKeyCtls, so a caller can reset the details while keeping the
        /// entered ID.
        /// </summary>
        public object FnClearCtls()
        {
            try
            {
                VLBPurpose.Text = "";
                HDNOprBrID.Value = "";
                VLBLowerLmtYrs.Text = "";
                VLBUpperLmtYrs.Text = "";
                VLBLowerLmtMns.Text = "";
                VLBUpperLmtMns.Text = "";
                VLBLowerLmtDays.Text = "";
                VLBUpperLmtDays.Text = "";
                // The description is cleared through the same Decode call used when loading it,
                // not by assigning the empty text directly.
                MULDescription.Text = objEncoder.Decode("");
                VLBSeqNo.Text = "";
                HDN_HDU_PK_ID.Value = "";
                HDN_URL.Value = "";
                HdnDynTlBrChange.Value = "";
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnClearParentFrmKeyCtls "
        public object FnClearParentFrmKeyCtls()
        {
        {
                try
                {
                }
                catch (Exception exc)
                {
                    throw;
                }
                return default;
            }
        }
        #endregion
        #region " FnClearKeyCtls "
        /// <summary>
        /// TXTTimeBktID is the only key control, so this is the whole key reset.
        /// </summary>
        public object FnClearKeyCtls()
        {
            try
            {
                TXTTimeBktID.Text = "";
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnFocusToFirstCtl "
        // To focus to first control
        public object FnFocusToFirstCtl()
        {
        {
                try
                {
                    // Both branches do the same thing: focus moves to VLBPurpose only when it is
                    // enabled, whether or not this is a child page.
                    if (IsChildPage)
                    {
                        if (VLBPurpose.Enabled)
                        {
                            SetFocus("VLBPurpose");
                        }
                    }
                    else if (VLBPurpose.Enabled) 
                    {
                        SetFocus("VLBPurpose");
                    }
                }
                catch (Exception exc)
                {
                    throw;
                }
                return default;
            }
        }
        #endregion
        #region " FnEnableParentFrmCtls "
        // To Enable / Disable parent page controls
        public object FnEnableParentFrmCtls(bool Enabled)
        {
            // FnShowNonKeyFlds calls this with false on a child page and with ShwNonKeyflds
            // otherwise; with an empty body the call changes nothing on this page.
            try
            {
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnEnableCtls "
        // To Enable / Disable controls
        public object FnEnableCtls(bool Enabled)
        {
            try
            {
                // These nine controls form the detail set. TXTTimeBktID is left out because
                // FnEnableKeyCtls handles it, always with the opposite flag.
                VLBPurpose.Enabled = Enabled;
                VLBLowerLmtYrs.Enabled = Enabled;
                VLBUpperLmtYrs.Enabled = Enabled;
                VLBLowerLmtMns.Enabled = Enabled;
                VLBUpperLmtMns.Enabled = Enabled;
                VLBLowerLmtDays.Enabled = Enabled;
                VLBUpperLmtDays.Enabled = Enabled;
                MULDescription.Enabled = Enabled;
                VLBSeqNo.Enabled = Enabled;
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnEnableParentFrmBtnCtls "
        // To Enable / Disable parent page  command buttons
        public object FnEnableParentFrmBtnCtls(bool Enabled)
        {
            try
            {
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnEnableBtnCtls "
        // To Enable / Disable command buttons
        public object FnEnableBtnCtls(bool Enabled)
        {
            try
            {
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnEnableParentFrmKeyCtls "
        // To Enable / Disable parentForm Keys
        public object FnEnableParentFrmKeyCtls(bool Enabled)
        {
            try
            {
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnEnableKeyCtls "
        // To Enable / Disable Keys 
        public object FnEnableKeyCtls(bool Enabled)
        {
            try
            {
                TXTTimeBktID.Enabled = Enabled;
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnEnableParentFrmSubKeyCtls "
        // To Enable / Disable ParentForm Sub Keys 
        public object FnEnableParentFrmSubKeyCtls(bool Enabled)
        {
            try
            {
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnEnableSubKeyCtls "
        // To Enable / Disable Sub Keys 
        public object FnEnableSubKeyCtls(bool Enabled)
        {
            try
            {
                // The lookup control is disabled when Enabled is false, and its style class
                // follows the same flag. For example, Enabled true gives Disabled false and class
                // "find".
                TTFTXTTimeBktID.Disabled = !Enabled;
                // The old Class entry is removed first, so the value added below is the only class
                // value left on the element.
                TTFTXTTimeBktID.Attributes.Remove("Class");
                if (Enabled)
                {
                    TTFTXTTimeBktID.Attributes.Add("Class", "find");
                }
                else
                {
                    TTFTXTTimeBktID.Attributes.Add("Class", "finddisabled");
                }
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnEnableParentFrmSubCtls "
        // To Enable / Disable ParentForm Sub  Controls Or To ReadOnly / Write Parent  Controls
        public object FnEnableParentFrmSubCtls(bool Enabled)
        {
            try
            {
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnEnableSubCtls "
        // To Enable / Disable Sub  Controls Or To ReadOnly / Write Controls
        public object FnEnableSubCtls(bool Enabled)
        {
            try
            {
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnGetOrSetAddDet "
        // To Set  / Get controls to / from Controls table
        public object FnGetOrSetAddDet(string CtlName, string TableName, bool SetXml)
        {
            try
            {
                // Acts only when SetXml is true: it copies cell CtlName from the first row of
                // TableName into Hdnxml. With SetXml false, the method does nothing and returns
                // null.
                if (SetXml)
                {
                    // Needs TableName to exist and to have at least one row. An empty table makes
                    // Rows[0] throw IndexOutOfRangeException, which the catch rethrows.
                    Hdnxml.Value = Conversions.ToString(dsFlds.Tables[TableName].Rows[0][CtlName]);
                }
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnClearDataset "
        /// <summary>
        /// The reverse of FnRetriveFromDs: it writes empty strings into the same columns, guarding
        /// each table with a blank row first. It then hands the OM-task data to ProcClearOMTaskDS.
        /// </summary>
        public object FnClearDataset()
        {
        {
                try
                {
                    if (dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Count <= 0)
                    {
                        dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Add(dsFlds.Tables["PELROBEX_tTimeBktEnt"].NewRow());
                    }
                    var dRow = dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows[0];
                    // Unlike FnClearCtls, this also blanks the key column TimeBktID, so the whole
                    // stored record is reset.
                    dRow["TimeBktID"] = "";
                    dRow["Purpose"] = "";
                    dRow["LowerLmtYrs"] = "";
                    dRow["UpperLmtYrs"] = "";
                    dRow["LowerLmtMns"] = "";
                    dRow["UpperLmtMns"] = "";
                    dRow["LowerLmtDays"] = "";
                    dRow["UpperLmtDays"] = "";
                    dRow["Description"] = "";
                    dRow["SeqNo"] = "";
                    dRow = null;
                    if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
                    {
                        dsFlds.Tables["TBLCONTROL"].Rows.Add(dsFlds.Tables["TBLCONTROL"].NewRow());
                    }
                    var dRowControl = dsFlds.Tables["TBLCONTROL"].Rows[0];
                    dRowControl["OprBrID"] = "";
                    dRowControl = null;
                    if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
                    {
                        dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dsFlds.Tables["TBLCONTROLDEF"].NewRow());
                    }
                    var dRowControlDef = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
                    dRowControlDef["HDU_PK_ID"] = "";
                    dRowControlDef["URL"] = "";
                    dRowControlDef["DynTlBrChange"] = "";
                    dRowControlDef = null;
                    if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
                    {
                        dsFlds.Tables["TBLOMTASK"].Rows.Add(dsFlds.Tables["TBLOMTASK"].NewRow());
                    }
                    // dsFlds is passed by ref, so ProcClearOMTaskDS can replace the dataset
                    // reference that every later method of this page reads.
                    ProcClearOMTaskDS(ref dsFlds);
                }
                catch (Exception exc)
                {
                    throw;
                }
                return default;
            }
        }
        #endregion
        #region " FnShowNonKeyFlds "
        /// <summary>
        /// Switches the page between key-entry mode and detail mode. For example, with
        /// ShwNonKeyflds true on a top-level page, the detail controls are enabled, while
        /// TXTTimeBktID and its lookup are disabled with class "finddisabled". Focus then goes to
        /// VLBPurpose. With false, every setting is reversed and focus goes to TXTTimeBktID.
        /// </summary>
        public object FnShowNonKeyFlds(bool ShwNonKeyflds, bool IsSetFocus = true)
        {
            try
            {
                // On a child page, all four parent-form toggles get false whatever the mode, so
                // the parent's controls stay disabled while this page is being edited.
                if (IsChildPage)
                {
                    FnEnableParentFrmCtls(false);
                    FnEnableParentFrmSubCtls(false);
                    FnEnableParentFrmKeyCtls(false);
                    FnEnableParentFrmSubKeyCtls(false);
                }
                else
                {
                    FnEnableParentFrmCtls(ShwNonKeyflds);
                    FnEnableParentFrmSubCtls(ShwNonKeyflds);
                    FnEnableParentFrmKeyCtls(!ShwNonKeyflds);
                    FnEnableParentFrmSubKeyCtls(!ShwNonKeyflds);
                }
                FnEnableCtls(ShwNonKeyflds);
                FnEnableSubCtls(ShwNonKeyflds);
                FnEnableKeyCtls(!ShwNonKeyflds);
                FnEnableSubKeyCtls(!ShwNonKeyflds);
                // IsSetFocus defaults to true. Passing false switches the mode without moving the
                // cursor.
                if (IsSetFocus)
                {
                    if (ShwNonKeyflds)
                    {
                        FnFocusToFirstCtl();
                    }
                    else
                    {
                        FnFocusToFirstKCtl();
                    }
                }
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnFocusToFirstKCtl "
        // To focus to the first key control
        public object FnFocusToFirstKCtl()
        {
            try
            {
                // As with FnFocusToFirstCtl, both branches give the same result: TXTTimeBktID gets
                // focus only when it is enabled.
                if (IsChildPage)
                {
                    if (TXTTimeBktID.Enabled)
                    {
                        SetFocus("TXTTimeBktID");
                    }
                }
                else if (TXTTimeBktID.Enabled)
                {
                    SetFocus("TXTTimeBktID");
                }
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region " FnExecuteValues "
        /// <summary>
        /// The order of steps matters. FnAssignToDataset first copies the controls into dsFlds.
        /// Next the timestamp is stamped, and ColnEntVar with dsFlds is serialized and sent to
        /// FnSetToDB. Reply element 1 is then parsed back into both objects by reference, and only
        /// after that does FnExecuteTask read evTaskName.
        /// </summary>
        public object FnExecuteValues()
        {
            try
            {
                FnAssignToDataset();
                // The stamp is the date formatted with DateFormat, two spaces, then the TimeSpan
                // text of the time of day, such as 14:05:09.1234567.
                FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);
                // The reply array must hold at least two elements. Element 1 carries the returned
                // XML, and element 0 is the value passed back to the caller.
                string[] strResponse = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
                objXmlMsg.FuncGetXMLString(strResponse[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
                FnExecuteTask();
                return strResponse[0];
            }
            catch (Exception exc)
            {
                throw;
            }
        }
        #endregion
        #region " FnPrintValues "
        /// <summary>
        /// Runs exactly the same steps as FnExecuteValues, including the same FnSetToDB call, so
        /// both produce the same round trip.
        /// </summary>
        public object FnPrintValues()
        {
            try
            {
                FnAssignToDataset();
                FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);
                string[] strResponse = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
                objXmlMsg.FuncGetXMLString(strResponse[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
                FnExecuteTask();
                return strResponse[0];
            }
            catch (Exception exc)
            {
                throw;
            }
        }
        #endregion
        #region " FnUIEventRtnFuncs "
        /// <summary>
        /// Follows the FnExecuteValues sequence, but calls FnCallFrmUIEvent with the control and
        /// event names so the reply can depend on which UI event fired.
        /// </summary>
        public string FnUIEventRtnFuncs(string CtlName, string EventName)
        {
            try
            {
                FnAssignToDataset();
                FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);
                string[] strResponse = objOMan.FnCallFrmUIEvent(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), CtlName, EventName, blnAllowOverride);
                objXmlMsg.FuncGetXMLString(strResponse[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
                FnExecuteTask();
                return strResponse[0];
            }
            catch (Exception exc)
            {
                throw;
            }
        }
        #endregion
        #region " FnPageInitFuncs "
        /// <summary>
        /// Skips FnAssignToDataset, so dsFlds is sent to FnInitPage as it stands, without the
        /// current control values.
        /// </summary>
        public string FnPageInitFuncs()
        {
            try
            {
                FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);
                string[] strResponse = objOMan.FnInitPage(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
                objXmlMsg.FuncGetXMLString(strResponse[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
                FnExecuteTask();
                return strResponse[0];
            }
            catch (Exception exc)
            {
                throw;
            }
        }
        #endregion
        #region " FnSplitTaskGrp "
        /// <summary>
        /// Works in two modes, chosen by FnName. For example, with Value "A|B" and FnName
        /// "FnExecuteTasks" it returns "FnExecuteTasks('A');FnExecuteTasks('B');". With FnName "",
        /// it calls FnExeCuteServerTasks for A and then B and returns null.
        /// </summary>
        private string FnSplitTaskGrp(string Value, string FnName)
        {
            string TaskGrp = null;
            try
            {
                string[] StrArr = Strings.Split(Value, "|");
                int i;
                var loopTo = StrArr.Length - 1;
                for (i = 0; i <= loopTo; i++)
                {
                    if (FnName != "")
                    {
                        // TaskGrp starts as null, and string concatenation treats null as empty,
                        // so the first call does not need a seed value.
                        TaskGrp = TaskGrp + FnName + "('" + StrArr[i] + "');";
                    }
                    else
                    {
                        // In server mode nothing is appended, which is why the method returns null
                        // when FnName is empty.
                        FnExeCuteServerTasks(StrArr[i]);
                    }
                }
            }
            catch (Exception exc)
            {
                throw;
            }
            return TaskGrp;
        }
        #endregion
        #region " FnExecuteTask "
        public string FnExecuteTask(bool IsFromPB = false)
        {
            try
            {
                // Keeping the task names in ViewState makes them available on later postbacks of
                // the page.
                ViewState["ScrTaskName"] = FnRtnColValue("evTaskName");
                // The comparison is a binary string compare. A null ViewState value compares equal
                // to "", so no script is registered and no server task runs.
                if (Operators.ConditionalCompareObjectNotEqual(ViewState["ScrTaskName"], "", false))
                {
                    // Script mode of FnSplitTaskGrp wraps one FnExecuteTasks call per task name in
                    // a single script block.
                    string scriptvalue = "<SCRIPT language='javascript'>" + FnSplitTaskGrp(Conversions.ToString(ViewState["ScrTaskName"]), "FnExecuteTasks") + "</SCRIPT>";
                    // IsFromPB chooses the registration key. A second registration under the same
                    // key in one response is ignored, so the two keys let both blocks appear
                    // together.
                    if (IsFromPB == false)
                    {
                        RegisterStartupScript("ExecuteTask", scriptvalue);
                    }
                    else
                    {
                        RegisterStartupScript("DefaultExecuteTask", scriptvalue);
                    }
                    // The same task list is walked a second time in server mode. The task names
                    // are then stored through AsgnEntColintoStorage.
                    FnSplitTaskGrp(Conversions.ToString(ViewState["ScrTaskName"]), "");
                    AsgnEntColintoStorage();
                }
            }
            catch (Exception exc)
            {
                throw;
            }
            return default;
        }
        #endregion
        #region "XML Data "
        /// <summary>
        /// Returns a fixed DETAIL document in which each Table element maps a PageCtlName to its
        /// display caption. The PGCaption entry carries the page title, and OprBrID has an empty
        /// caption because it lives only in a hidden field.
        /// </summary>
        public string FnXMLforCaption()
        {
            try
            {
                return "<DETAIL>  <Table><PageCtlName>Description</PageCtlName><PageCtlCaption>Description</PageCtlCaption></Table>  <Table><PageCtlName>Durations</PageCtlName><PageCtlCaption>Durations</PageCtlCaption></Table>  <Table><PageCtlName>LowerLmtDays</PageCtlName><PageCtlCaption>Lower Limit Days</PageCtlCaption></Table>  <Table><PageCtlName>LowerLmtMns</PageCtlName><PageCtlCaption>Lower Limit Months</PageCtlCaption></Table>  <Table><PageCtlName>LowerLmtYrs</PageCtlName><PageCtlCaption>Lower Limit Years</PageCtlCaption></Table>  <Table><PageCtlName>OprBrID</PageCtlName><PageCtlCaption></PageCtlCaption></Table>  <Table><PageCtlName>PGCaption</PageCtlName><PageCtlCaption>Time Busket Entity</PageCtlCaption></Table>  <Table><PageCtlName>Purpose</PageCtlName><PageCtlCaption>Purpose</PageCtlCaption></Table>  <Table><PageCtlName>SeqNo</PageCtlName><PageCtlCaption>Sequence Number</PageCtlCaption></Table>  <Table><PageCtlName>SequenceOrder</PageCtlName><PageCtlCaption>SequenceOrder</PageCtlCaption></Table>  <Table><PageCtlName>TimeBktID</PageCtlName><PageCtlCaption>Time Bucket ID</PageCtlCaption></Table>  <Table><PageCtlName>UpperLmtDays</PageCtlName><PageCtlCaption>Upper Limit Days</PageCtlCaption></Table>  <Table><PageCtlName>UpperLmtMns</PageCtlName><PageCtlCaption>Upper Limit Months</PageCtlCaption></Table>  <Table><PageCtlName>UpperLmtYrs</PageCtlName><PageCtlCaption>Upper Limit Years</PageCtlCaption></Table></DETAIL>";
            }
            catch (Exception exc)
            {
                throw;
            }
        }
        #endregion
        #region " FnExeCuteServerTasks "
        /// <summary>
        /// Returns null for every task name without reading it. This is the per-task call that
        /// FnSplitTaskGrp makes when FnName is empty.
        /// </summary>
        private object FnExeCuteServerTasks(string TaskName)
        {
            return default;
        }
        #endregion
    }
}
