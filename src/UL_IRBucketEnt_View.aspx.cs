/*
 * Moves one record between the shared DataSet dsFlds and the page's controls, using the first row
 * of each of four tables. FnRetriveFromDs fills the controls from dsFlds, while FnClearDataset and
 * FnClearCtls/FnClearKeyCtls blank them. FnShowNonKeyFlds drives the FnEnable* and focus methods
 * to switch between key-entry mode and detail-entry mode. FnExecuteValues, FnPrintValues,
 * FnUIEventRtnFuncs and FnPageInitFuncs each serialise ColnEntVar and dsFlds to XML and pass it to
 * objOMan. Each then parses the returned XML back into those same objects and finishes with
 * FnExecuteTask, which turns the returned task names into client script. Every method catches
 * exceptions only to rethrow them unchanged.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic;
using WELNONO.PELROBEX;
using WELNONO.PELROBEX.OM;
using WELNONOFRW.FRW;
using WELNONOFRW.FRW.TTXMLMessage;
using WELNONOFRW.FRW.TTDeveloper;
using TTDateWeb;
using TTtext.FRW;

namespace PELROBEX
{
	public partial class UL_IRBucketEnt_View : System.Web.UI.Page
	{
		/// <summary>
		/// First copies the four status columns into the status labels, then copies row 0 of each
		/// table into its controls; the method always returns null.
		/// </summary>
		public object FnRetriveFromDs()
		{
			try
			{
				sbRecStatus.InnerText = FnRtnColValue("evRecStatus");
				sbRecModifiedStatus.InnerText = FnRtnColValue("evRecModifiedStatus");
				sbModifiedBy.InnerText = FnRtnColValue("evModifiedBy");
				sbModifiedDate.InnerText = FnRtnColValue("evModifiedDate");

				// A table with no rows gets a blank row added, so the Rows[0] read below cannot go
				// out of range; the added row stays in dsFlds for later writes.
				if (dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Count <= 0)
				{
					DataRow TblRow = dsFlds.Tables["PELROBEX_tIRBktEnt"].NewRow();
					dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Add(TblRow);
				}
				{
					var dr = dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows[0];
					TXTIRBktID.Text = Convert.ToString(FnChkDBNull(dr["IRBktID"], "String"));
					VLBPurpose.Text = Convert.ToString(FnChkDBNull(dr["Purpose"], "String"));
					VLBLowerLmtPerc.Text = Convert.ToString(FnChkDBNull(dr["LowerLmtPerc"], "String"));
					VLBUpperLmtPerc.Text = Convert.ToString(FnChkDBNull(dr["UpperLmtPerc"], "String"));
					// Unlike the other fields, Description passes through objEncoder.Decode before
					// it is shown.
					MULDescription.Text = objEncoder.Decode(Convert.ToString(FnChkDBNull(dr["Description"], "String")));
					VLBSeqNo.Text = Convert.ToString(FnChkDBNull(dr["SeqNo"], "String"));
				}

				if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
				{
					DataRow TblRow = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(TblRow);
				}
				{
					var dr = dsFlds.Tables["TBLCONTROL"].Rows[0];
					// OprBrID is kept only in a hidden field, so it is posted back without being
					// displayed.
					HDNOprBrID.Value = Convert.ToString(FnChkDBNull(dr["OprBrID"], "String"));
				}

				if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
				{
					DataRow TblRow = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(TblRow);
				}
				{
					var dr = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
					HDN_HDU_PK_ID.Value = Convert.ToString(FnChkDBNull(dr["HDU_PK_ID"], "String"));
					HDN_URL.Value = Convert.ToString(FnChkDBNull(dr["URL"], "String"));
					HdnDynTlBrChange.Value = Convert.ToString(FnChkDBNull(dr["DynTlBrChange"], "String"));
				}

				// TBLOMTASK only has one row guaranteed here; its columns are handled by
				// FnGetOMTaskGroup, which receives the whole dataset.
				if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
				{
					DataRow TblRow = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(TblRow);
				}
				FnGetOMTaskGroup(dsFlds);
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}

		public object FnClearParentFrmCtls()
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}

		/// <summary>
		/// Blanks only the detail controls and hidden fields; TXTIRBktID is left alone so the key
		/// survives, and FnClearKeyCtls clears it separately.
		/// </summary>
		public object FnClearCtls()
		{

			try
			{
				VLBPurpose.Text = "";
				HDNOprBrID.Value = "";
				VLBLowerLmtPerc.Text = "";
				VLBUpperLmtPerc.Text = "";
				MULDescription.Text = objEncoder.Decode("");
				VLBSeqNo.Text = "";
				HDN_HDU_PK_ID.Value = "";
				HDN_URL.Value = "";
				HdnDynTlBrChange.Value = "";

			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		public object FnClearParentFrmKeyCtls()
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		public object FnClearKeyCtls()
		{
			try
			{
				TXTIRBktID.Text = "";
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Focus moves to VLBPurpose only when it is enabled; both the child-page and normal
		/// branches apply the same check.
		/// </summary>
		public object FnFocusToFirstCtl()
		{
			try
			{
				if (IsChildPage)
				{
					if (VLBPurpose.Enabled)
					{
						SetFocus("VLBPurpose");
					}
				}
				else
				{
					if (VLBPurpose.Enabled == true)
					{
						SetFocus("VLBPurpose");
					}
				}
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		public object FnEnableParentFrmCtls(bool Enabled)
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Toggles only the editable detail controls; hidden fields and the key textbox are
		/// untouched.
		/// </summary>
		public object FnEnableCtls(bool Enabled)
		{

			try
			{
				VLBPurpose.Enabled = Enabled;
				VLBLowerLmtPerc.Enabled = Enabled;
				VLBUpperLmtPerc.Enabled = Enabled;
				MULDescription.Enabled = Enabled;
				VLBSeqNo.Enabled = Enabled;
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		public object FnEnableParentFrmBtnCtls(bool Enabled)
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		public object FnEnableBtnCtls(bool Enabled)
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		public object FnEnableParentFrmKeyCtls(bool Enabled)
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Only the key textbox is toggled here; its lookup control TTFTXTIRBktID is handled by
		/// FnEnableSubKeyCtls.
		/// </summary>
		public object FnEnableKeyCtls(bool Enabled)
		{
			try
			{
				TXTIRBktID.Enabled = Enabled;
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		public object FnEnableParentFrmSubKeyCtls(bool Enabled)
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// TTFTXTIRBktID is an HTML control, so Disabled is set to the inverse of Enabled, and its
		/// CSS class switches between "find" and "finddisabled" to match.
		/// </summary>
		public object FnEnableSubKeyCtls(bool Enabled)
		{
			try
			{
				TTFTXTIRBktID.Disabled = !Enabled;
				// The old Class attribute is removed before one is added, so the control ends with
				// exactly one class value.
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
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		public object FnEnableParentFrmSubCtls(bool Enabled)
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		public object FnEnableSubCtls(bool Enabled)
		{
			try
			{
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Only when SetXml is true does it copy column CtlName of row 0 of TableName into Hdnxml;
		/// with false it does nothing. A table with no rows makes Rows[0] throw.
		/// </summary>
		public object FnGetOrSetAddDet(string CtlName, string TableName, bool SetXml)
		{

			try
			{
				if (SetXml)
				{
					Hdnxml.Value = Convert.ToString(dsFlds.Tables[TableName].Rows[0][CtlName]);
				}
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// The reverse of FnRetriveFromDs: it ensures each table has a row 0, then writes "" into
		/// every column that page reads.
		/// </summary>
		public object FnClearDataset()
		{


			try
			{
				if (dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Count <= 0)
				{
					DataRow TblRow = dsFlds.Tables["PELROBEX_tIRBktEnt"].NewRow();
					dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows.Add(TblRow);
				}
				{
					var dr = dsFlds.Tables["PELROBEX_tIRBktEnt"].Rows[0];
					dr["IRBktID"] = "";
					dr["Purpose"] = "";
					dr["LowerLmtPerc"] = "";
					dr["UpperLmtPerc"] = "";
					dr["Description"] = "";
					dr["SeqNo"] = "";
				}
				if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
				{
					DataRow TblRow = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(TblRow);
				}
				{
					var dr = dsFlds.Tables["TBLCONTROL"].Rows[0];
					dr["OprBrID"] = "";
				}
				if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
				{
					DataRow TblRow = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(TblRow);
				}
				{
					var dr = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
					dr["HDU_PK_ID"] = "";
					dr["URL"] = "";
					dr["DynTlBrChange"] = "";
				}
				if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
				{
					DataRow TblRow = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(TblRow);
				}
				ProcClearOMTaskDS(ref dsFlds);
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// With true, the detail controls are enabled and the key controls disabled; with false,
		/// the reverse happens. On a child page, the parent-frame groups are always disabled. For
		/// example, FnShowNonKeyFlds(false) disables VLBPurpose, enables TXTIRBktID, gives
		/// TTFTXTIRBktID class "find" and focuses TXTIRBktID.
		/// </summary>
		public object FnShowNonKeyFlds(bool ShwNonKeyflds, bool IsSetFocus = true)
		{
			try
			{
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
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Focus goes to TXTIRBktID only when it is enabled, in either branch.
		/// </summary>
		public object FnFocusToFirstKCtl()
		{
			try
			{
				if (IsChildPage)
				{
					if (TXTIRBktID.Enabled)
					{
						SetFocus("TXTIRBktID");
					}
				}
				else
				{
					if (TXTIRBktID.Enabled == true)
					{
						SetFocus("TXTIRBktID");
					}
				}
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// The order matters. FnAssignToDataset runs first so the XML carries the current control
		/// values. The timestamp is set next. FnSetToDB then returns an array: element [1] is XML
		/// parsed back into ColnEntVar and dsFlds by reference, and element [0] is returned to the
		/// caller.
		/// </summary>
		public object FnExecuteValues()
		{
			object ExecuteValues = default(object);
			try
			{
				FnAssignToDataset();

				// evDateTime is the date formatted with Global_asax.DateFormat, then two spaces,
				// then the TimeSpan time of day, such as "14:05:09.1234567".
				FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, WELNONO.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);

				string[] RtnXml = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
				objXmlMsg.FuncGetXMLString(RtnXml[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				ExecuteValues = RtnXml[0];

				FnExecuteTask();
			}
			catch (Exception ex)
			{
				throw;
			}
			return ExecuteValues;
		}
		/// <summary>
		/// Runs the same sequence as FnExecuteValues, including the FnSetToDB call, and returns
		/// element [0] of its result.
		/// </summary>
		public object FnPrintValues()
		{
			object PrintValues = default(object);
			try
			{
				FnAssignToDataset();

				FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, WELNONO.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);

				string[] RtnXml = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
				objXmlMsg.FuncGetXMLString(RtnXml[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				PrintValues = RtnXml[0];

				FnExecuteTask();
			}
			catch (Exception ex)
			{
				throw;
			}
			return PrintValues;
		}
		/// <summary>
		/// Same sequence as FnExecuteValues, but the XML goes to FnCallFrmUIEvent along with the
		/// control and event names.
		/// </summary>
		public string FnUIEventRtnFuncs(string CtlName, string EventName)
		{
			string UIEventRtnFuncs = default(string);
			try
			{
				FnAssignToDataset();

				FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, WELNONO.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);

				string[] RtnXml = objOMan.FnCallFrmUIEvent(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), CtlName, EventName, blnAllowOverride);
				objXmlMsg.FuncGetXMLString(RtnXml[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				UIEventRtnFuncs = RtnXml[0];

				FnExecuteTask();
			}
			catch (Exception ex)
			{
				throw;
			}
			return UIEventRtnFuncs;
		}
		/// <summary>
		/// No FnAssignToDataset call is made here, so the XML sent reflects dsFlds as it stands,
		/// not the current control values.
		/// </summary>
		public string FnPageInitFuncs()
		{
			string PageInitFuncs = default(string);
			try
			{
				FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, WELNONO.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);

				string[] RtnXml = objOMan.FnInitPage(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
				objXmlMsg.FuncGetXMLString(RtnXml[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				PageInitFuncs = RtnXml[0];

				FnExecuteTask();
			}
			catch (Exception ex)
			{
				throw;
			}
			return PageInitFuncs;
		}
		/// <summary>
		/// Splits Value on "|". With a non-empty FnName it builds one JavaScript call per piece;
		/// for example "A|B" with "FnExecuteTasks" gives
		/// "FnExecuteTasks('A');FnExecuteTasks('B');". With FnName "" it passes each piece to
		/// FnExeCuteServerTasks and returns "". An empty piece, as in "A||B", still produces a call
		/// with ''.
		/// </summary>
		string FnSplitTaskGrp(string Value, string FnName)
		{
			int k;
			int UB;
			string[] TaskSplit = default(string[]);
			string FuncReturn = "";
			try
			{
				TaskSplit = Strings.Split(Value, "|", -1, CompareMethod.Binary);
				UB = TaskSplit.Length - 1;

				for (k = 0; k <= UB; k++)
				{
					if (FnName != "")
					{
						FuncReturn += FnName + "('" + TaskSplit[k] + "');";
					}
					else
					{
						FnExeCuteServerTasks(TaskSplit[k]);
					}
				}
			}
			catch (Exception ex)
			{
				throw;
			}
			return FuncReturn;
		}
		/// <summary>
		/// The task list from evTaskName is kept in ViewState so it persists across postbacks. When
		/// the list is non-empty, the client calls are registered as a startup script, and a
		/// separate key is used for the IsFromPB case. The list is then split again for the
		/// server-side pass, and AsgnEntColintoStorage runs. The method always returns null.
		/// </summary>
		public string FnExecuteTask(bool IsFromPB = false)
		{
			try
			{
				ViewState["ScrTaskName"] = FnRtnColValue("evTaskName");

				if (Convert.ToString(ViewState["ScrTaskName"]) != "")
				{
					string strScript = "<SCRIPT language='javascript'>" + FnSplitTaskGrp(Convert.ToString(ViewState["ScrTaskName"]), "FnExecuteTasks") + "</SCRIPT>";
					if (IsFromPB == false)
					{
						RegisterStartupScript("ExecuteTask", strScript);
					}
					else
					{
						RegisterStartupScript("DefaultExecuteTask", strScript);
					}
					FnSplitTaskGrp(Convert.ToString(ViewState["ScrTaskName"]), "");
					AsgnEntColintoStorage();
				}
			}
			catch (Exception ex)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Returns a fixed XML list with one &lt;Table&gt; per control, pairing PageCtlName with
		/// its display caption; OprBrID has an empty caption.
		/// </summary>
		public string FnXMLforCaption()
		{
			try
			{
				return "<DETAIL>" + "  <Table>    <PageCtlName>Description</PageCtlName>    <PageCtlCaption>Description</PageCtlCaption>  </Table>" + "  <Table>    <PageCtlName>Interests</PageCtlName>    <PageCtlCaption>Interests</PageCtlCaption>  </Table>" + "  <Table>    <PageCtlName>IRBktID</PageCtlName>    <PageCtlCaption>IR Bucket ID</PageCtlCaption>  </Table>" + "  <Table>    <PageCtlName>LowerLmtPerc</PageCtlName>    <PageCtlCaption>Lower Limit Percentage</PageCtlCaption>  </Table>" + "  <Table>    <PageCtlName>OprBrID</PageCtlName>    <PageCtlCaption />  </Table>" + "  <Table>    <PageCtlName>PGCaption</PageCtlName>    <PageCtlCaption>Interest Rate Bucket Entity</PageCtlCaption>  </Table>" + "  <Table>    <PageCtlName>Purpose</PageCtlName>    <PageCtlCaption>Purpose</PageCtlCaption>  </Table>" + "  <Table>    <PageCtlName>SeqNo</PageCtlName>    <PageCtlCaption>Sequence Number</PageCtlCaption>  </Table>" + "  <Table>    <PageCtlName>SequenceOrder</PageCtlName>    <PageCtlCaption>SequenceOrder</PageCtlCaption>  </Table>" + "  <Table>    <PageCtlName>UpperLmtPerc</PageCtlName>    <PageCtlCaption>Upper Limit Percentage</PageCtlCaption>  </Table></DETAIL>";
			}
			catch (Exception ex)
			{
				throw;
			}
		}
		/// <summary>
		/// Called by FnSplitTaskGrp once for each task name when no client function name is given;
		/// it returns null.
		/// </summary>
		object FnExeCuteServerTasks(string TaskName)
		{
			return null;
		}
	}
}
