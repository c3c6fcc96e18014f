/*
 * Moves the page's form state between its controls and a DataSet held in dsFlds, and sends that
 * DataSet to a server-side object for processing. FnInitDataset builds five tables that each hold
 * one row, and it must run before the other dataset methods, because they look up those tables by
 * name. FnAssignToDataset copies control values into row 0 of each table, FnRetriveFromDs copies
 * them back, and FnClearDataset blanks them. FnShowNonKeyFlds switches the screen between editing
 * key fields and non-key fields. FnExecuteValues and FnPrintValues serialize dsFlds through
 * objXmlMsg, submit it with objOMan.FnSetToDB, and parse the reply back into dsFlds.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using System.Collections.Generic;

namespace PELROBEX
{
	public partial class UL_IRTimeBucket_Add : System.Web.UI.Page
	{
		/// <summary>
		/// Replaces whatever dsFlds held with a new DataSet named DETAIL and always returns null.
		/// Each table receives its empty row before its columns are added. The row therefore starts
		/// with DBNull in every column, which is why FnRetriveFromDs passes each value through
		/// FnChkDBNull before converting it.
		/// </summary>
		public object FnInitDataset()
		{
			try
			{
				dsFlds = new DataSet();
				dsFlds.DataSetName = "DETAIL";
				dsFlds.Tables.Add("FAS_tGLCatgMst");
				DataRow dr;
				dr = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
				dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(dr);
				DataColumnCollection dtclms;
				dtclms = dsFlds.Tables["FAS_tGLCatgMst"].Columns;
				dtclms.Add("CatgPurpId", System.Type.GetType("System.String"));

				dsFlds.Tables.Add("PELROBEX_tTimeBktData");
				dr = dsFlds.Tables["PELROBEX_tTimeBktData"].NewRow();
				dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Add(dr);
				dtclms = dsFlds.Tables["PELROBEX_tTimeBktData"].Columns;
				dtclms.Add("DCataID", System.Type.GetType("System.String"));
				dtclms.Add("CataID", System.Type.GetType("System.String"));
				dtclms.Add("DBrId", System.Type.GetType("System.String"));
				dtclms.Add("BrId", System.Type.GetType("System.String"));
				dtclms.Add("DPrdId", System.Type.GetType("System.String"));
				dtclms.Add("PrdId", System.Type.GetType("System.String"));
				dtclms.Add("AsOnDate", System.Type.GetType("System.String"));
				dtclms.Add("DTimeBktID", System.Type.GetType("System.String"));
				dtclms.Add("TimeBktID", System.Type.GetType("System.String"));
				dtclms.Add("Type", System.Type.GetType("System.String"));
				// Amount is the only Double column in this table, so FnClearDataset resets it to 0
				// rather than to an empty string.
				dtclms.Add("Amount", System.Type.GetType("System.Double"));

				dsFlds.Tables.Add("TBLCONTROL");
				dr = dsFlds.Tables["TBLCONTROL"].NewRow();
				dsFlds.Tables["TBLCONTROL"].Rows.Add(dr);
				dtclms = dsFlds.Tables["TBLCONTROL"].Columns;
				dtclms.Add("oprtnBranch", System.Type.GetType("System.String"));
				dtclms.Add("MnuID", System.Type.GetType("System.String"));
				dtclms.Add("GrdTimeBkt_GrdXml", System.Type.GetType("System.String"));
				dtclms.Add("GrdTimeBkt_TotXml", System.Type.GetType("System.String"));
				dtclms.Add("GrdTimeBkt_DelRows", System.Type.GetType("System.String"));
				// Record count is typed Int32, and FnRetriveFromDs reads it back with
				// Convert.ToInt32 so the grid gets an integer again.
				dtclms.Add("GrdTimeBkt_GridRecCnt", System.Type.GetType("System.Int32"));

				dsFlds.Tables.Add("TBLCONTROLDEF");
				dr = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
				dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dr);
				dtclms = dsFlds.Tables["TBLCONTROLDEF"].Columns;
				dtclms.Add("HDU_PK_ID", System.Type.GetType("System.String"));
				dtclms.Add("URL", System.Type.GetType("System.String"));
				dtclms.Add("DynTlBrChange", System.Type.GetType("System.String"));
				dtclms.Add("DisableAll", System.Type.GetType("System.String"));

				// The page adds columns to TBLOMTASK but writes no values to them itself; it
				// leaves that table to ProcClearOMTaskDS and FnGetOMTaskGroup.
				dsFlds.Tables.Add("TBLOMTASK");
				dr = dsFlds.Tables["TBLOMTASK"].NewRow();
				dsFlds.Tables["TBLOMTASK"].Rows.Add(dr);
				dtclms = dsFlds.Tables["TBLOMTASK"].Columns;
				dtclms.Add("CTLID", System.Type.GetType("System.String"));
				dtclms.Add("ENABLE", System.Type.GetType("System.String"));
				dtclms.Add("VISIBLE", System.Type.GetType("System.String"));
				dtclms.Add("READONLY", System.Type.GetType("System.String"));
				dtclms.Add("ROWHIDE", System.Type.GetType("System.String"));
				dtclms.Add("CLEARCTL", System.Type.GetType("System.String"));
				dtclms.Add("FOCUSTOCTRL", System.Type.GetType("System.String"));
			}
			catch (Exception e)
			{
				// A bare throw rethrows with the original stack trace, so the catch block changes
				// nothing about the failure.
				throw;
			}
			return null;
		}
		/// <summary>
		/// Copies the current control values into row 0 of each table so that serialization sends
		/// what is on screen. When a table has no rows, the method adds one first so that Rows[0]
		/// can be indexed. It needs dsFlds to exist already, and it returns null.
		/// </summary>
		public object FnAssignToDataset()
		{
			try
			{
				if (dsFlds.Tables["FAS_tGLCatgMst"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
					dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(dr);
				}
				DataRow dr1 = dsFlds.Tables["FAS_tGLCatgMst"].Rows[0];
				dr1["CatgPurpId"] = CBOCatgPurpId.SelectedItem.Value.ToString();

				if (dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["PELROBEX_tTimeBktData"].NewRow();
					dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Add(dr);
				}
				DataRow dr2 = dsFlds.Tables["PELROBEX_tTimeBktData"].Rows[0];
				dr2["DCataID"] = DTXTCataID.Text.ToString();
				dr2["CataID"] = TXTCataID.Text.ToString();
				dr2["DBrId"] = DTXTBrId.Text.ToString();
				dr2["BrId"] = TXTBrId.Text.ToString();
				dr2["DPrdId"] = DTXTPrdId.Text.ToString();
				dr2["PrdId"] = TXTPrdId.Text.ToString();
				dr2["AsOnDate"] = TXTAsOnDate.Text.ToString();
				dr2["DTimeBktID"] = DLBLTimeBktID.Text.ToString();
				dr2["TimeBktID"] = LBLTimeBktID.Text.ToString();
				dr2["Type"] = LBLType.Text.ToString();
				// NumericValue goes straight into the Double column, while every other field in
				// this row is stored as text.
				dr2["Amount"] = TTNAmount.NumericValue;

				if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(dr);
				}
				DataRow dr3 = dsFlds.Tables["TBLCONTROL"].Rows[0];
				dr3["oprtnBranch"] = HDNoprtnBranch.Value.ToString();
				dr3["MnuID"] = HDNMnuID.Value.ToString();
				// The grid is captured as four values: its XML, its totals XML, its deleted rows
				// and its record count. FnRetriveFromDs assigns the same four properties back, so
				// a round trip restores the grid.
				dr3["GrdTimeBkt_GrdXml"] = GRDGrdTimeBkt.GetGridXml;
				dr3["GrdTimeBkt_TotXml"] = GRDGrdTimeBkt.GetTotXml;
				dr3["GrdTimeBkt_DelRows"] = GRDGrdTimeBkt.GetDelRows;
				dr3["GrdTimeBkt_GridRecCnt"] = GRDGrdTimeBkt.GetRecCnt;

				if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dr);
				}
				DataRow dr4 = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
				dr4["HDU_PK_ID"] = HDN_HDU_PK_ID.Value.ToString();
				dr4["URL"] = HDN_URL.Value.ToString();
				dr4["DynTlBrChange"] = HdnDynTlBrChange.Value.ToString();
				dr4["DisableAll"] = HDNDisableAll.Value.ToString();

				if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(dr);
				}
				// dsFlds is passed by ref, so ProcClearOMTaskDS is able to replace the DataSet
				// instance itself and not only its contents.
				ProcClearOMTaskDS(ref dsFlds);
			}
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Does the reverse of FnAssignToDataset, pushing row 0 of each table back into the
		/// controls. Each cell goes through FnChkDBNull with a type name, then Convert, so DBNull
		/// from a fresh row does not reach the controls unchecked.
		/// </summary>
		public object FnRetriveFromDs()
		{
			try
			{
				// The four status spans are filled from the FnRtnColValue entries, not from
				// dsFlds.
				sbRecStatus.InnerText = FnRtnColValue("evRecStatus");
				sbRecModifiedStatus.InnerText = FnRtnColValue("evRecModifiedStatus");
				sbModifiedBy.InnerText = FnRtnColValue("evModifiedBy");
				sbModifiedDate.InnerText = FnRtnColValue("evModifiedDate");
				if (dsFlds.Tables["FAS_tGLCatgMst"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
					dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(dr);
				}
				DataRow dr1 = dsFlds.Tables["FAS_tGLCatgMst"].Rows[0];
				// Clearing the selection before selecting the match leaves at most one item
				// selected.
				CBOCatgPurpId.ClearSelection();
				// FindByValue returns null when no list item carries the stored value, for example
				// an empty or unknown purpose id; the list is then left with nothing selected.
				ListItem itmCatgPurpId = CBOCatgPurpId.Items.FindByValue(Convert.ToString(FnChkDBNull(dr1["CatgPurpId"],"String")));
				if (itmCatgPurpId != null) itmCatgPurpId.Selected = true;

				if (dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["PELROBEX_tTimeBktData"].NewRow();
					dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Add(dr);
				}
				DataRow dr2 = dsFlds.Tables["PELROBEX_tTimeBktData"].Rows[0];
				DTXTCataID.Text = Convert.ToString(FnChkDBNull(dr2["DCataID"],"String"));
				TXTCataID.Text = Convert.ToString(FnChkDBNull(dr2["CataID"],"String"));
				DTXTBrId.Text = Convert.ToString(FnChkDBNull(dr2["DBrId"],"String"));
				TXTBrId.Text = Convert.ToString(FnChkDBNull(dr2["BrId"],"String"));
				DTXTPrdId.Text = Convert.ToString(FnChkDBNull(dr2["DPrdId"],"String"));
				TXTPrdId.Text = Convert.ToString(FnChkDBNull(dr2["PrdId"],"String"));
				TXTAsOnDate.Text = Convert.ToString(FnChkDBNull(dr2["AsOnDate"],"String"));
				DLBLTimeBktID.Text = Convert.ToString(FnChkDBNull(dr2["DTimeBktID"],"String"));
				LBLTimeBktID.Text = Convert.ToString(FnChkDBNull(dr2["TimeBktID"],"String"));
				LBLType.Text = Convert.ToString(FnChkDBNull(dr2["Type"],"String"));
				// The Double is turned into text for the box; for example, 1500.5 becomes "1500.5"
				// under the current culture.
				TTNAmount.Text = Convert.ToString(FnChkDBNull(dr2["Amount"],"Double"));

				if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(dr);
				}
				DataRow dr3 = dsFlds.Tables["TBLCONTROL"].Rows[0];
				HDNoprtnBranch.Value = Convert.ToString(FnChkDBNull(dr3["oprtnBranch"],"String"));
				HDNMnuID.Value = Convert.ToString(FnChkDBNull(dr3["MnuID"],"String"));
				GRDGrdTimeBkt.GetGridXml = Convert.ToString(FnChkDBNull(dr3["GrdTimeBkt_GrdXml"],"String"));
				GRDGrdTimeBkt.GetTotXml = Convert.ToString(FnChkDBNull(dr3["GrdTimeBkt_TotXml"],"String"));
				GRDGrdTimeBkt.GetDelRows = Convert.ToString(FnChkDBNull(dr3["GrdTimeBkt_DelRows"],"String"));
				GRDGrdTimeBkt.GetRecCnt = Convert.ToInt32(FnChkDBNull(dr3["GrdTimeBkt_GridRecCnt"],"Int32"));

				if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dr);
				}
				DataRow dr4 = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
				HDN_HDU_PK_ID.Value = Convert.ToString(FnChkDBNull(dr4["HDU_PK_ID"],"String"));
				HDN_URL.Value = Convert.ToString(FnChkDBNull(dr4["URL"],"String"));
				HdnDynTlBrChange.Value = Convert.ToString(FnChkDBNull(dr4["DynTlBrChange"],"String"));
				HDNDisableAll.Value = Convert.ToString(FnChkDBNull(dr4["DisableAll"],"String"));

				if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(dr);
				}
				// FnGetOMTaskGroup reads TBLOMTASK, so the lines above guarantee that the table
				// has a row before the call.
				FnGetOMTaskGroup(dsFlds);
			}
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// This method has no statements, so calls to it, such as those from FnShowNonKeyFlds, have
		/// no effect here.
		/// </summary>
		public object FnClearParentFrmCtls()
		{
			try
			{
			}
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Resets the non-key area: it clears the grid, the time bucket labels, the amount and the
		/// four hidden definition fields. HDNoprtnBranch and HDNMnuID are not cleared, and the key
		/// fields are left to FnClearKeyCtls.
		/// </summary>
		public object FnClearCtls()
		{
			try
			{
				GRDGrdTimeBkt.ClearGrid();
				DLBLTimeBktID.Text = "";
				LBLTimeBktID.Text = "";
				LBLType.Text = "";
				TTNAmount.Text = "";
				HDN_HDU_PK_ID.Value = "";
				HDN_URL.Value = "";
				HdnDynTlBrChange.Value = "";
				HDNDisableAll.Value = "";
			}
			catch (Exception e)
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
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Resets the key area: it clears the category purpose selection and every key text box,
		/// including the D-prefixed ones.
		/// </summary>
		public object FnClearKeyCtls()
		{
			try
			{
				CBOCatgPurpId.ClearSelection();
				DTXTCataID.Text = "";
				TXTCataID.Text = "";
				DTXTBrId.Text = "";
				TXTBrId.Text = "";
				DTXTPrdId.Text = "";
				TXTPrdId.Text = "";
				TXTAsOnDate.Text = "";
			}
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Both branches do the same thing, so focus moves to TTNAmount only when that control is
		/// enabled, whether or not this is a child page.
		/// </summary>
		public object FnFocusToFirstCtl()
		{
			try
			{
				if (IsChildPage)
				{
					if (TTNAmount.Enabled == true)
					{
						SetFocus("TTNAmount");
					}
				}
				else
				{
					if (TTNAmount.Enabled == true)
					{
						SetFocus("TTNAmount");
					}
				}
			}
			catch (Exception e)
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
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Turns the non-key controls on or off together. The add-to-grid button is an HTML control
		/// that has Disabled rather than Enabled, so it receives the inverse value.
		/// </summary>
		public object FnEnableCtls(bool Enabled)
		{
			try
			{
				GRDGrdTimeBkt.Enabled = Enabled;
				btnAddToGRDGrdTimeBkt.Disabled = !Enabled;
				LBLTimeBktID.Enabled = Enabled;
				LBLType.Enabled = Enabled;
				 TTNAmount.Enabled  = Enabled;
			}
			catch (Exception e)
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
			catch (Exception e)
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
			catch (Exception e)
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
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Only the editable key inputs are switched here; the D-prefixed key boxes keep their
		/// current state.
		/// </summary>
		public object FnEnableKeyCtls(bool Enabled)
		{
			try
			{
				 CBOCatgPurpId.Enabled = Enabled;
				 TXTCataID.Enabled = Enabled;
				 TXTBrId.Enabled = Enabled;
				 TXTPrdId.Enabled = Enabled;
				 TXTAsOnDate.Enabled = Enabled;
			}
			catch (Exception e)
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
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Switches the four lookup controls beside the key fields. Their Disabled flag is set to
		/// the inverse of Enabled, and their class attribute is set to "find" or "finddisabled" so
		/// that their look matches their state. Removing the class before adding it leaves a single
		/// class value on each control.
		/// </summary>
		public object FnEnableSubKeyCtls(bool Enabled)
		{
			try
			{
				TTFTXTCataID.Disabled = !Enabled;
				TTFTXTPrdId.Disabled = !Enabled;
				TTFTXTBrId.Disabled = !Enabled;
				TTFTXTAsOnDate.Disabled = !Enabled;
				TTFTXTCataID.Attributes.Remove("Class");
				TTFTXTPrdId.Attributes.Remove("Class");
				TTFTXTBrId.Attributes.Remove("Class");
				TTFTXTAsOnDate.Attributes.Remove("Class");
				if (Enabled == true)
				{
					TTFTXTCataID.Attributes.Add("Class", "find");
					TTFTXTPrdId.Attributes.Add("Class", "find");
					TTFTXTBrId.Attributes.Add("Class", "find");
					TTFTXTAsOnDate.Attributes.Add("Class", "find");
				}
				else
				{
					TTFTXTCataID.Attributes.Add("Class", "finddisabled");
					TTFTXTPrdId.Attributes.Add("Class", "finddisabled");
					TTFTXTBrId.Attributes.Add("Class", "finddisabled");
					TTFTXTAsOnDate.Attributes.Add("Class", "finddisabled");
				}
			}
			catch (Exception e)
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
			catch (Exception e)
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
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Only the set direction does anything: it copies the value at row 0 and column CtlName of
		/// table TableName into the hidden field Hdnxml. When SetXml is false, the call has no
		/// effect. The call throws if the table or column does not exist or if the table has no
		/// rows.
		/// </summary>
		public object FnGetOrSetAddDet(string CtlName, string TableName, bool SetXml)
		{
			try
			{
				if (SetXml == true)
				{
					Hdnxml.Value = Convert.ToString(dsFlds.Tables[TableName].Rows[0][CtlName]);
				}
			}
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Blanks row 0 of every table, adding the row first where it is missing. Text columns get
		/// "" and the numeric columns get 0, because a Double or Int32 column cannot convert an
		/// empty string. It ends with ProcClearOMTaskDS, as FnAssignToDataset does.
		/// </summary>
		public object FnClearDataset()
		{
			try
			{
				if (dsFlds.Tables["FAS_tGLCatgMst"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
					dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(dr);
				}
				DataRow dr1 = dsFlds.Tables["FAS_tGLCatgMst"].Rows[0];
				dr1["CatgPurpId"] = "";

				if (dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["PELROBEX_tTimeBktData"].NewRow();
					dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Add(dr);
				}
				DataRow dr2 = dsFlds.Tables["PELROBEX_tTimeBktData"].Rows[0];
				dr2["DCataID"] = "";
				dr2["CataID"] = "";
				dr2["DBrId"] = "";
				dr2["BrId"] = "";
				dr2["DPrdId"] = "";
				dr2["PrdId"] = "";
				dr2["AsOnDate"] = "";
				dr2["DTimeBktID"] = "";
				dr2["TimeBktID"] = "";
				dr2["Type"] = "";
				dr2["Amount"] = 0;

				if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(dr);
				}
				DataRow dr3 = dsFlds.Tables["TBLCONTROL"].Rows[0];
				dr3["oprtnBranch"] = "";
				dr3["MnuID"] = "";
				dr3["GrdTimeBkt_GrdXml"] = "";
				dr3["GrdTimeBkt_TotXml"] = "";
				dr3["GrdTimeBkt_DelRows"] = "";
				dr3["GrdTimeBkt_GridRecCnt"] = 0;

				if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dr);
				}
				DataRow dr4 = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
				dr4["HDU_PK_ID"] = "";
				dr4["URL"] = "";
				dr4["DynTlBrChange"] = "";
				dr4["DisableAll"] = "";

				if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
				{
					DataRow dr = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(dr);
				}
				ProcClearOMTaskDS(ref dsFlds);
			}
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Passing true opens the non-key fields for editing and locks the key fields; passing
		/// false does the opposite. On a child page, the parent-frame groups are always disabled.
		/// For example, FnShowNonKeyFlds(true) calls FnEnableCtls(true), FnEnableKeyCtls(false) and
		/// FnEnableSubKeyCtls(false), which gives the lookup controls the "finddisabled" class, and
		/// then moves focus to TTNAmount if it is enabled.
		/// </summary>
		public object FnShowNonKeyFlds(bool ShwNonKeyflds, bool IsSetFocus = true)
		{
			try
			{
				// A child page disables all four parent-frame groups no matter which mode is
				// requested; otherwise they follow the same key and non-key split as this page's
				// own controls.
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
				// Setting IsSetFocus to false changes which controls are enabled without moving
				// the cursor.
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
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		public object FnFocusToFirstKCtl()
		{
			try
			{
				if (IsChildPage)
				{
					if (CBOCatgPurpId.Enabled == true)
					{
						SetFocus("CBOCatgPurpId");
					}
				}
				else
				{
					if (CBOCatgPurpId.Enabled == true)
					{
						SetFocus("CBOCatgPurpId");
					}
				}
			}
			catch (Exception e)
			{
				throw;
			}
			return null;
		}
		/// <summary>
		/// Submits the form. The order matters: FnAssignToDataset must run first so that the
		/// serialized XML holds the current control values. The evDateTime entry is stamped next.
		/// FuncSetXMLString combines ColnEntVar and dsFlds, and FnSetToDB receives it together with
		/// blnAllowOverride as a string. ReturnSet[1] is parsed back into ColnEntVar and dsFlds by
		/// ref, ReturnSet[0] becomes the return value, and FnExecuteTask(false) runs after the
		/// reply has been loaded.
		/// </summary>
		public object FnExecuteValues()
		{
			try
			{
				object result;
				FnAssignToDataset();
				// The timestamp is the date formatted with Global_asax.DateFormat, then two
				// spaces, then the TimeSpan text of the time of day, for example
				// "14:05:09.1234567".
				FnChangeColValues("evDateTime", Strings.Format(DateTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateTime.Now.TimeOfDay, false);
				string[] ReturnSet = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), Convert.ToString(blnAllowOverride));
				// dsFlds and ColnEntVar are passed by ref, so after this call they hold what the
				// reply contains, not what was sent.
				objXmlMsg.FuncGetXMLString(ReturnSet[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				result = ReturnSet[0];
				FnExecuteTask(false);
				return result;
			}
			catch (Exception e)
			{
				throw;
			}
		}
		/// <summary>
		/// Performs the same steps as FnExecuteValues in the same order, so it also assigns,
		/// stamps, submits and reloads dsFlds before returning ReturnSet[0].
		/// </summary>
		public object FnPrintValues()
		{
			try
			{
				object result;
				FnAssignToDataset();
				FnChangeColValues("evDateTime", Strings.Format(DateTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateTime.Now.TimeOfDay, false);
				string[] ReturnSet = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), Convert.ToString(blnAllowOverride));
				objXmlMsg.FuncGetXMLString(ReturnSet[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				result = ReturnSet[0];
				FnExecuteTask(false);
				return result;
			}
			catch (Exception e)
			{
				throw;
			}
		}
	}
}
