/*
 * Binds an interest-rate bucket entry page to a shared DataSet and exchanges it with a server-side
 * manager object. Before most round trips FnAssignToDataset copies the controls into row 0 of
 * fixed tables in dsFlds. An evDateTime value is then stamped, and objXmlMsg serialises ColnEntVar
 * and dsFlds into one XML string for objOMan. The reply's second element is parsed back into those
 * same two fields by reference, and its first element is returned. FnExecuteTask then reads
 * evTaskName from the refreshed state and emits client script for each task, while FnRetriveFromDs
 * copies the dataset back into the controls and the enable, clear and focus helpers switch the
 * form between key entry and detail entry.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

using THEMEPROCBS;
using THEMEPROCBS.PELROBEX.OM;


namespace PELROBEX
{
    public partial class UL_IRBucketEnt_Add : System.Web.UI.Page
    {
        #region "Buttons Events"
        /// <summary>
        /// Functions used to Execute Transactions.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>

        public object FnExecuteValues()
        {
            object result;
            string[] result1;
            try
            {
                // UI values must reach dsFlds before serialisation, otherwise the manager receives
                // whatever the dataset held after the previous round trip.
                FnAssignToDataset();
                // Stamps evDateTime with the current date in Global_asax.DateFormat, two spaces,
                // then the time of day as TimeSpan text; at 14:05:09.1234567 the value ends in "
                // 14:05:09.1234567".
                FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay.ToString(), false);
                // FnSetToDB receives the serialised entity variables and dataset plus the override
                // flag; its reply is read as a two-element array, element 1 being the updated XML
                // and element 0 the status string, so a shorter reply throws
                // IndexOutOfRangeException.
                result1 = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
                // Parsing by reference replaces ColnEntVar and dsFlds with the server's state and
                // fills StrRtnErrMsg, so anything read afterwards, including evTaskName, reflects
                // the reply rather than the submitted form.
                objXmlMsg.FuncGetXMLString(result1[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
                result = result1[0];//...omanager return value string(strsetToDB[0]) 
                // Runs after parsing because it reads evTaskName from the refreshed entity
                // variables; called with the default flag, its script is registered under the key
                // ExecuteTask.
                FnExecuteTask();


            }
            catch (Exception exp)
            {
                // Records the exception in the Visual Basic Err state and then rethrows it
                // unchanged; most methods here close this way, so they report errors to the caller
                // instead of swallowing them.
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Print Transactions.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnPrintValues()
        {
            object result;
            string[] result1;
            try
            {
                // Follows the same sequence as FnExecuteValues and also calls FnSetToDB, so the
                // returned status and the task handling are the same as for execute.
                FnAssignToDataset();
                FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay.ToString(), false);
                result1 = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
                objXmlMsg.FuncGetXMLString(result1[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
                result = result1[0];//...omanager return value string(strsetToDB[0]) 
                FnExecuteTask();


            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Forwards a control event to the manager: the form is copied into dsFlds and stamped as
        /// in FnExecuteValues, then FnCallFrmUIEvent receives the XML with the control and event
        /// names, and the two-element reply is parsed back before any tasks it set are emitted.
        /// </summary>
        public string FnUIEventRtnFuncs(string CtlName, string EventName)
        {
            string result;
            string[] strRtn;

            try
            {
                FnAssignToDataset();
                FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay.ToString(), false);
                strRtn = objOMan.FnCallFrmUIEvent(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), CtlName, EventName, blnAllowOverride);
                objXmlMsg.FuncGetXMLString(strRtn[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
                // Element 0 is returned directly as the string result, so the caller sees the
                // manager's status for this event.
                result = strRtn[0];
                FnExecuteTask();
            }
            catch (Exception e)
            {
                ProjectData.SetProjectError(e);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Initialises the page through FnInitPage; unlike the other round trips it does not call
        /// FnAssignToDataset, so the manager receives dsFlds as it currently stands rather than the
        /// control values, and only evDateTime is refreshed first.
        /// </summary>
        public string FnPageInitFuncs()
        {

            string result;
            string[] strRtn;

            try
            {
                FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay.ToString(), false);
                strRtn = objOMan.FnInitPage(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
                objXmlMsg.FuncGetXMLString(strRtn[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
                result = strRtn[0];
                FnExecuteTask();
            }
            catch (Exception e)
            {
                ProjectData.SetProjectError(e);
                throw;
            }
            return result;
        }
        #endregion
        #region "ExecuteTasks"
        /// <summary>
        /// Split the Task Group String.
        /// </summary>
        /// <returns>
        /// Function Name with Params as string
        /// </returns>
        private string FnSplitTaskGrp(string Value, string FnName)
        {
            string result;
            int i;
            int UBnd;
            string[] strValue;
            // RtnStr starts as null; C# string concatenation treats null as empty, so the first
            // call appends cleanly, and the method returns null when no function name is given.
            string RtnStr = null;

            try
            {
                // Splits on "|" with no limit and binary comparison, so "A|B" yields two tasks,
                // and an empty segment such as the middle of "A||B" is kept as an empty task name.
                strValue = Strings.Split(Value, "|", -1, CompareMethod.Binary);
                UBnd = strValue.Length - 1;
                for (i = 0; i <= UBnd; i++)
                {
                    // With a function name it builds one JavaScript call per task, e.g. FnName
                    // "FnExecuteTasks" and Value "A|B" give
                    // FnExecuteTasks('A');FnExecuteTasks('B'); without one it hands each task to
                    // FnExeCuteServerTasks instead.
                    if (Strings.Len(FnName) != 0)
                    {
                        RtnStr = RtnStr + FnName + "('" + strValue[i] + "');";
                    }
                    else
                        FnExeCuteServerTasks(strValue[i]);
                }
                result = RtnStr;
            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Execute the Tasks.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public string FnExecuteTask(bool IsFromPB = false)
        {
            // Always returns null; the useful work is the side effects on ViewState, the
            // registered startup script and the server-task pass.
            string result = null;
            try
            {
                // The task group is kept in ViewState under ScrTaskName, so it is carried in the
                // page state across the postback.
                ViewState["ScrTaskName"] = (FnRtnColValue("evTaskName"));
                // Continues only when the stored value differs from an empty string under binary
                // comparison; the Visual Basic object comparison lets the ViewState object be
                // compared without a cast.
                if (Operators.ConditionalCompareObjectNotEqual(ViewState["ScrTaskName"], "", false))
                {
                    string strTask;
                    // The script block calls FnExecuteTasks once per task, in the order the tasks
                    // appear in the group.
                    strTask = "<SCRIPT language='javascript'>" + FnSplitTaskGrp(Conversions.ToString(ViewState["ScrTaskName"]), "FnExecuteTasks") + "</SCRIPT>";
                    // The key depends on IsFromPB; RegisterStartupScript keeps only the first
                    // script under a given key in a request, so a second call with the same flag
                    // emits nothing new, while the two keys let both variants appear in one
                    // response.
                    if (IsFromPB == false)
                    {
                        RegisterStartupScript("ExecuteTask", strTask);
                    }
                    else
                        RegisterStartupScript("DefaultExecuteTask", strTask);
                    // A second pass over the same group with an empty function name sends each
                    // task to FnExeCuteServerTasks; the returned string is discarded.
                    FnSplitTaskGrp(Conversions.ToString(ViewState["ScrTaskName"]), "");
                    // AsgnEntColintoStorage runs only when a task group was present, after both
                    // the client and server passes.
                    AsgnEntColintoStorage();
                }
            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Execute the Server Tasks.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        private object FnExeCuteServerTasks(string TaskName)
        {
            // Returns null for every task name and acts on nothing, so the server pass in
            // FnSplitTaskGrp has no effect.
            object result = null;
            return result;
        }

        #endregion
        #region "Format Functions"
        /// <summary>
        /// Funtions used to Assing UI data to Dataset
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnAssignToDataset()
        {
            object result = null;
            DataRow dr;
            DataRow drContl;
            DataRow drd;

            DataRow dret;

            try
            {
                // Each table named here must already exist in dsFlds, since the name indexer
                // returns null for a missing table and the next access throws; an empty table gets
                // one new row so that row 0 can always be written.
                if (dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Count <= 0)
                {
                    dr = dsFlds.Tables["PELROBEX_tIRBktEnt"].NewRow();
                    dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Add(dr);
                }
                // Only row 0 carries the entry; any further rows in the table are left untouched.
                dr = dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows[0];
                // The key is read through a TextBox cast and the numeric fields through
                // NumericValue, while FnRetriveFromDs writes them back through Text.
                dr["IRBktID"] = ((TextBox)TXTIRBktID).Text.ToString();
                // SelectedItem is dereferenced without a check, so the list must report a selected
                // item or this line throws NullReferenceException.
                dr["Purpose"] = CBOPurpose.SelectedItem.Value.ToString();
                dr["LowerLmtPerc"] = TTNLowerLmtPerc.NumericValue;
                dr["UpperLmtPerc"] = TTNUpperLmtPerc.NumericValue;
                // The description is stored encoded by objEncoder and FnRetriveFromDs decodes it,
                // so both directions depend on the same encoder.
                dr["Description"] = objEncoder.Encode(MULDescription.Text.ToString());
                dr["SeqNo"] = TTNSeqNo.NumericValue;
                dr = null;

                if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
                {
                    drContl = dsFlds.Tables["TBLCONTROL"].NewRow();
                    dsFlds.Tables["TBLCONTROL"].Rows.Add(drContl);
                }
                drContl = dsFlds.Tables["TBLCONTROL"].Rows[0];
                // Hidden field values are posted back with the form, which is how the branch and
                // control-definition values reach the manager alongside the entity data.
                drContl["OprBrID"] = HDNOprBrID.Value.ToString();
                drContl = null;

                if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
                {
                    drd = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
                    dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(drd);
                }
                drd = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
                drd["HDU_PK_ID"] = HDN_HDU_PK_ID.Value.ToString();
                drd["URL"] = HDN_URL.Value.ToString();
                drd["DynTlBrChange"] = HdnDynTlBrChange.Value.ToString();
                drd = null;

                if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
                {
                    dret = dsFlds.Tables["TBLOMTASK"].NewRow();
                    dsFlds.Tables["TBLOMTASK"].Rows.Add(dret);
                }
                // ProcClearOMTaskDS is called only after the TBLOMTASK row is ensured, and it
                // receives dsFlds by reference, so it may replace the dataset instance.
                ProcClearOMTaskDS(ref dsFlds);

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Retreive Data to UI From Dataset
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnRetriveFromDs()
        {
            object result = null;
            DataRow dr;
            DataRow drContl;
            DataRow drd;

            DataRow dret;

            try
            {
                // The status labels come from the entity variables rather than dsFlds, so they
                // show the state from the last parsed reply.
                sbRecStatus.InnerText = FnRtnColValue("evRecStatus");
                sbRecModifiedStatus.InnerText = FnRtnColValue("evRecModifiedStatus");
                sbModifiedBy.InnerText = FnRtnColValue("evModifiedBy");
                sbModifiedDate.InnerText = FnRtnColValue("evModifiedDate");
                if (dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Count <= 0)
                {
                    dr = dsFlds.Tables["PELROBEX_tIRBktEnt"].NewRow();
                    dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Add(dr);
                }
                dr = dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows[0];
                ((TextBox)TXTIRBktID).Text = Conversions.ToString(FnChkDBNull(dr["IRBktID"], "String"));
                // Clearing first means a Purpose value absent from the list leaves nothing
                // selected instead of keeping the previous choice.
                CBOPurpose.ClearSelection();
                ListItem itmPurpose = CBOPurpose.Items.FindByValue(Conversions.ToString(FnChkDBNull(dr["Purpose"], "String")));
                if (itmPurpose != null) itmPurpose.Selected = true;
                ((TextBox)TTNLowerLmtPerc).Text = Conversions.ToString(FnChkDBNull(dr["LowerLmtPerc"], "Double"));
                ((TextBox)TTNUpperLmtPerc).Text = Conversions.ToString(FnChkDBNull(dr["UpperLmtPerc"], "Double"));
                // Decoding mirrors the Encode in FnAssignToDataset, so text round-trips between
                // the field and the dataset.
                MULDescription.Text = objEncoder.Decode(Conversions.ToString(FnChkDBNull(dr["Description"], "String")));
                ((TextBox)TTNSeqNo).Text = Conversions.ToString(FnChkDBNull(dr["SeqNo"], "Double"));
                dr = null;

                if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
                {
                    drContl = dsFlds.Tables["TBLCONTROL"].NewRow();
                    dsFlds.Tables["TBLCONTROL"].Rows.Add(drContl);
                }
                drContl = dsFlds.Tables["TBLCONTROL"].Rows[0];
                // OprBrID is restored to its hidden field here, but FnClearCtls does not clear it.
                HDNOprBrID.Value = Conversions.ToString(FnChkDBNull(drContl["OprBrID"], "String"));
                drContl = null;

                if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
                {
                    drd = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
                    dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(drd);
                }
                drd = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
                HDN_HDU_PK_ID.Value = Conversions.ToString(FnChkDBNull(drd["HDU_PK_ID"], "String"));
                HDN_URL.Value = Conversions.ToString(FnChkDBNull(drd["URL"], "String"));
                HdnDynTlBrChange.Value = Conversions.ToString(FnChkDBNull(drd["DynTlBrChange"], "String"));
                drd = null;
                if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
                {
                    dret = dsFlds.Tables["TBLOMTASK"].NewRow();
                    dsFlds.Tables["TBLOMTASK"].Rows.Add(dret);
                }
                // Task data in dsFlds goes to FnGetOMTaskGroup after its row is ensured, mirroring
                // the ProcClearOMTaskDS call in FnAssignToDataset.
                FnGetOMTaskGroup(dsFlds);


            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Clear Controls of Parent Form.
        /// To Clear all controls in Parent Forms Other than Key Fields
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnClearParentFrmCtls()
        {
            // Returns null without touching any control; FnClearParentFrmKeyCtls below behaves the
            // same way.
            object result = null;

            try
            {

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Clear Controls of Form.
        /// To Clear all controls in Form Other than Key Fields
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnClearCtls()
        {
            object result = null;

            try
            {
                // Clears the detail fields only; TXTIRBktID and HDNOprBrID keep their values, so
                // the entered key survives a clear.
                CBOPurpose.ClearSelection();
                ((TextBox)TTNLowerLmtPerc).Text = "";
                ((TextBox)TTNUpperLmtPerc).Text = "";
                MULDescription.Text = objEncoder.Decode("");
                ((TextBox)TTNSeqNo).Text = "";
                HDN_HDU_PK_ID.Value = "";
                HDN_URL.Value = "";
                HdnDynTlBrChange.Value = "";

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Clear Parent Form Key Controls
        /// To Clear Key fields in Parent Form.
        /// Example(comcode,comregnno etc)
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnClearParentFrmKeyCtls()
        {
            object result = null;

            try
            {

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Clear Key Controls
        /// To Clear Key fields in Form.
        /// Example(comcode,comregnno etc)
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnClearKeyCtls()
        {
            // Pairs with FnClearCtls: calling both blanks every visible entry field on the form.
            object result = null;

            try
            {
                ((TextBox)TXTIRBktID).Text = "";

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Set focus Parent Control.
        /// To set focus to first control in Parent Forms
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnFocusToFirstCtl()
        {
            object result = null;

            try
            {
                // Both branches focus CBOPurpose, and only when it is enabled, so calling this
                // while the detail fields are disabled sets no focus.
                if (IsChildPage == true)
                {
                    if (CBOPurpose.Enabled == true)
                    {
                        SetFocus("CBOPurpose");
                    }
                }
                else
                {
                    if (CBOPurpose.Enabled == true)
                    {
                        SetFocus("CBOPurpose");
                    }
                }

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Enable Parent Screen no-key Controls
        /// To Enable or Disable the controls and set the keyData field to nothing.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableParentFrmCtls(bool Enabled)
        {
            // Returns null and leaves the parent-form controls unchanged, so the calls from
            // FnShowNonKeyFlds have no effect here; the other parent-form enable methods,
            // FnEnableBtnCtls and FnEnableSubCtls do the same.
            object result = null;

            try
            {

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Enable Controls
        /// To Enable or Disable the controls and set the keyData field to nothing.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableCtls(bool Enabled)
        {
            object result = null;

            try
            {
                // The numeric fields are cast to WebControl to reach Enabled; TXTIRBktID is
                // excluded because FnEnableKeyCtls sets it from the opposite flag.
                CBOPurpose.Enabled = Enabled;
                ((WebControl)TTNLowerLmtPerc).Enabled = Enabled;
                ((WebControl)TTNUpperLmtPerc).Enabled = Enabled;
                MULDescription.Enabled = Enabled;
                ((WebControl)TTNSeqNo).Enabled = Enabled;

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to enable Parent Screen Buttons
        /// To Enable or Disable the button like view,delete etc.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableParentFrmBtnCtls(bool Enabled)
        {
            object result = null;

            try
            {

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Enable Buttons
        /// To Enable or Disable the button like view,delete etc.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableBtnCtls(bool Enabled)
        {
            object result = null;

            try
            {

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Enable Parent Screen Key Controls
        /// To Enable or Disable the KeyData controls and set the keyData field to nothing.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableParentFrmKeyCtls(bool Enabled)
        {
            object result = null;

            try
            {

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Enable Key Controls
        /// To Enable or Disable the KeyData controls and set the keyData field to nothing.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableKeyCtls(bool Enabled)
        {
            object result = null;

            try
            {
                ((WebControl)TXTIRBktID).Enabled = Enabled;

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Enable Parent Screen Sub Key Controls
        /// To Enable or Disable the SubKey controls and set the keyData field to nothing.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableParentFrmSubKeyCtls(bool Enabled)
        {
            object result = null;

            try
            {

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }
        /// <summary>
        /// Functions used to Enable Sub Key Controls
        /// To Enable or Disable the SubKey controls and set the keyData field to nothing.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableSubKeyCtls(bool Enabled)
        {
            object result = null;

            try
            {
                // TTFTXTIRBktID is an HTML control, so Disabled takes the inverse of the flag, and
                // its class is removed before find or finddisabled is added so only one class
                // value remains.
                TTFTXTIRBktID.Disabled = !Enabled;
                TTFTXTIRBktID.Attributes.Remove("Class");
                if (Enabled == true)
                {
                    TTFTXTIRBktID.Attributes.Add("Class", "find");
                }
                else
                {
                    TTFTXTIRBktID.Attributes.Add("Class", "finddisabled");
                }
            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Enable Parent Forms All Controls
        /// To Enable or Disable all controls and set the data to nothing.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableParentFrmSubCtls(bool Enabled)
        {
            object result = null;

            try
            {

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Enable All Forms All Controls
        /// To Enable or Disable all controls and set the data to nothing.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnEnableSubCtls(bool Enabled)
        {
            object result = null;

            try
            {

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to get or Set XML additional
        /// To Open Additional Deatils Popup
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnGetOrSetAddDet(string CtlName, string TableName, bool SetXml)
        {
            object result = null;

            try
            {
                // To Get Value from Additional Detais XML
                if (SetXml == true)
                {
                    // Only the SetXml path acts, copying the named column of row 0 into Hdnxml; a
                    // missing table throws NullReferenceException and an empty one
                    // IndexOutOfRangeException, and with SetXml false nothing changes.
                    Hdnxml.Value = Conversions.ToString(dsFlds.Tables[TableName].Rows[0][CtlName]);
                }

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Clear Dataset Data to Initial values
        /// To Clear Dataset data to Initial Values
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnClearDataset()
        {
            object result = null;
            DataRow dr;
            DataRow drContl;
            DataRow drd;

            DataRow dret;

            try
            {

                // Resets row 0 of each table to empty text or numeric zero, e.g. LowerLmtPerc
                // becomes 0, creating the row first when a table is empty; unlike
                // FnAssignToDataset it reads no control.
                if (dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Count <= 0)
                {
                    dr = dsFlds.Tables["PELROBEX_tIRBktEnt"].NewRow();
                    dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Add(dr);
                }
                dr = dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows[0];
                dr["IRBktID"] = "";
                dr["Purpose"] = "";
                dr["LowerLmtPerc"] = 0;
                dr["UpperLmtPerc"] = 0;
                dr["Description"] = "";
                dr["SeqNo"] = 0;
                dr = null;

                if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
                {
                    drContl = dsFlds.Tables["TBLCONTROL"].NewRow();
                    dsFlds.Tables["TBLCONTROL"].Rows.Add(drContl);
                }
                drContl = dsFlds.Tables["TBLCONTROL"].Rows[0];
                drContl["OprBrID"] = "";
                drContl = null;

                if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
                {
                    drd = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
                    dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(drd);
                }
                drd = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
                drd["HDU_PK_ID"] = "";
                drd["URL"] = "";
                drd["DynTlBrChange"] = "";
                drd = null;

                if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
                {
                    dret = dsFlds.Tables["TBLOMTASK"].NewRow();
                    dsFlds.Tables["TBLOMTASK"].Rows.Add(dret);
                }
                ProcClearOMTaskDS(ref dsFlds);

            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to show Non Key Controls.
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnShowNonKeyFlds(bool ShwNonKeyflds, bool IsSetFocus = true)
        {
            object result = null;

            try
            {
                // On a child page every parent-form control is disabled whatever the flag;
                // otherwise parent detail controls follow the flag and parent key controls take
                // its inverse.
                if (IsChildPage == true)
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
                // The page's own fields follow the same rule, so details and key are never enabled
                // together; with the flag true, CBOPurpose and the numeric fields enable while
                // TXTIRBktID and its find control disable.
                FnEnableCtls(ShwNonKeyflds);
                FnEnableSubCtls(ShwNonKeyflds);
                FnEnableKeyCtls(!ShwNonKeyflds);
                FnEnableSubKeyCtls(!ShwNonKeyflds);
                // Focus is set after enabling because both focus helpers skip a disabled control;
                // reversing the order would leave focus unset whenever the mode switches.
                if (IsSetFocus == true)
                {
                    if (ShwNonKeyflds == true)
                    {
                        FnFocusToFirstCtl();
                    }
                    else
                    {
                        FnFocusToFirstKCtl();
                    }
                }
            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }

        /// <summary>
        /// Functions used to Set focus Key Controls.
        /// To set focus to first Key control
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public object FnFocusToFirstKCtl()
        {
            object result = null;

            try
            {
                // Both branches are the same: TXTIRBktID is focused only while it is enabled.
                if (IsChildPage == true)
                {
                    if (((WebControl)TXTIRBktID).Enabled == true)
                    {
                        SetFocus("TXTIRBktID");
                    }
                }
                else
                    if (((WebControl)TXTIRBktID).Enabled == true)
                    {
                        SetFocus("TXTIRBktID");
                    }
            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
            return result;
        }
        #endregion

        #region "Help Functions"
        /// <summary>
        /// AutoHelp Functions
        /// To Retrive XML for Label Caption
        /// </summary>
        /// <returns>
        /// None
        /// </returns>
        public string FnXMLforCaption()
        {
            try
            {
                // Returns a fixed DETAIL document in which each Table element pairs a PageCtlName
                // with its caption; OprBrID has an empty caption, and the spaces between tags are
                // only whitespace between elements.
                return "<DETAIL>" + "  " + "<Table>" + "    " + "<PageCtlName>Description</PageCtlName>" + "    " + "<PageCtlCaption>Description</PageCtlCaption>" + "  " + "</Table>" + "  " + "<Table>" + "    " + "<PageCtlName>Interests</PageCtlName>" + "    " + "<PageCtlCaption>Interests</PageCtlCaption>" + "  " + "</Table>" + "  " + "<Table>" + "    " + "<PageCtlName>IRBktID</PageCtlName>" + "    " + "<PageCtlCaption>IR Bucket ID</PageCtlCaption>" + "  " + "</Table>" + "  " + "<Table>" + "    " + "<PageCtlName>LowerLmtPerc</PageCtlName>" + "    " + "<PageCtlCaption>Lower Limit Percentage</PageCtlCaption>" + "  " + "</Table>" + "  " + "<Table>" + "    " + "<PageCtlName>OprBrID</PageCtlName>" + "    " + "<PageCtlCaption />" + "  " + "</Table>" + "  " + "<Table>" + "    " + "<PageCtlName>PGCaption</PageCtlName>" + "    " + "<PageCtlCaption>Interest Rate Bucket Entity</PageCtlCaption>" + "  " + "</Table>" + "  " + "<Table>" + "    " + "<PageCtlName>Purpose</PageCtlName>" + "    " + "<PageCtlCaption>Purpose</PageCtlCaption>" + "  " + "</Table>" + "  " + "<Table>" + "    " + "<PageCtlName>SeqNo</PageCtlName>" + "    " + "<PageCtlCaption>Sequence Number</PageCtlCaption>" + "  " + "</Table>" + "  " + "<Table>" + "    " + "<PageCtlName>SequenceOrder</PageCtlName>" + "    " + "<PageCtlCaption>SequenceOrder</PageCtlCaption>" + "  " + "</Table>" + "  " + "<Table>" + "    " + "<PageCtlName>UpperLmtPerc</PageCtlName>" + "    " + "<PageCtlCaption>Upper Limit Percentage</PageCtlCaption>" + "  " + "</Table>" + "</DETAIL>";
            }
            catch (Exception exp)
            {
                ProjectData.SetProjectError(exp);
                throw;
            }
        }
        #endregion
    }
}
