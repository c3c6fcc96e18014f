/*
 * Binds a category and GL-head link entry form to the shared DataSet dsFlds, which holds five
 * single-row tables. FAS_tGLCatgMst and FAS_tGLCatgHeadlnk carry the record's fields, TBLCONTROL
 * carries the grid's XML and count plus a branch id, TBLCONTROLDEF carries hidden-field values,
 * and TBLOMTASK carries per-control settings. FnInitDataset builds that shape, FnAssignToDataset
 * copies the controls into row 0 of each table, and FnRetriveFromDs copies row 0 back into the
 * controls, so all three depend on the same column names. Clear and enable methods come in pairs
 * for key and non-key fields, and FnShowNonKeyFlds switches between the two sets. FnExecuteValues
 * saves by serializing dsFlds, sending it through objOMan and reading the returned XML back into
 * dsFlds.
 */
using System;
using System.Data;
using Microsoft.VisualBasic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Microsoft.VisualBasic.CompilerServices;

namespace PELROBEX
{
	public partial class UL_CatgryGLHeadLink_Add : System.Web.UI.Page
	{
		
		/// <summary>
		/// Builds a new dsFlds named DETAIL with five tables, each holding one row that is added
		/// before its columns. ADO.NET fills the later columns of that existing row with DBNull, so
		/// every field starts as DBNull rather than empty. The assign, retrieve and clear methods
		/// index into this row-0 layout, so a table or column renamed here must be renamed there
		/// too. Always returns null.
		/// </summary>
		public object FnInitDataset()
		{
			object functionReturnValue = null;
			
			DataRow dR = null;
			DataColumnCollection dC = null;
			
			try
			{
				// Replaces any previous dsFlds instance, so data held in the old one is dropped.
				dsFlds = new DataSet();
				
				dsFlds.DataSetName = "DETAIL";
				
				// Details of FAS_tGLCatgMst
				dsFlds.Tables.Add("FAS_tGLCatgMst");
				
				dR = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
				dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(dR);
				
				dC = dsFlds.Tables["FAS_tGLCatgMst"].Columns;
				dC.Add("DCatgPurpId", System.Type.GetType("System.String"));
				dC.Add("CatgPurpId", System.Type.GetType("System.String"));
				dC.Add("CatgId", System.Type.GetType("System.String"));
				dC.Add("CatgName", System.Type.GetType("System.String"));
				
				dC = null;
				
				dsFlds.Tables.Add("TBLCONTROL");
				
				dR = dsFlds.Tables["TBLCONTROL"].NewRow();
				dsFlds.Tables["TBLCONTROL"].Rows.Add(dR);
				
				dC = dsFlds.Tables["TBLCONTROL"].Columns;
				dC.Add("CatgHeadLnk_GrdXml", System.Type.GetType("System.String"));
				dC.Add("CatgHeadLnk_TotXml", System.Type.GetType("System.String"));
				dC.Add("CatgHeadLnk_DelRows", System.Type.GetType("System.String"));
				// This is the only non-string column, because it holds the grid's record count;
				// that is why FnClearDataset writes 0 into it rather than an empty string.
				dC.Add("CatgHeadLnk_GridRecCnt", System.Type.GetType("System.Int32"));
				dC.Add("OprBrID", System.Type.GetType("System.String"));
				
				dC = null;
				
				// Details of FAS_tGLCatgHeadlnk
				dsFlds.Tables.Add("FAS_tGLCatgHeadlnk");
				
				dR = dsFlds.Tables["FAS_tGLCatgHeadlnk"].NewRow();
				dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows.Add(dR);
				
				dC = dsFlds.Tables["FAS_tGLCatgHeadlnk"].Columns;
				dC.Add("PurpType", System.Type.GetType("System.String"));
				dC.Add("PrdId", System.Type.GetType("System.String"));
				dC.Add("DGLHeadId", System.Type.GetType("System.String"));
				dC.Add("GLHeadId", System.Type.GetType("System.String"));
				dC.Add("DCatgId_FAS_tGLCatgHeadlnk", System.Type.GetType("System.String"));
				dC.Add("CatgId_FAS_tGLCatgHeadlnk", System.Type.GetType("System.String"));
				dC.Add("Type", System.Type.GetType("System.String"));
				dC.Add("SeqNo", System.Type.GetType("System.String"));
				
				dC = null;
				
				dsFlds.Tables.Add("TBLCONTROLDEF");
				
				dR = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
				dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dR);
				
				dC = dsFlds.Tables["TBLCONTROLDEF"].Columns;
				dC.Add("HDU_PK_ID", System.Type.GetType("System.String"));
				dC.Add("URL", System.Type.GetType("System.String"));
				dC.Add("DynTlBrChange", System.Type.GetType("System.String"));
				dC.Add("DisableAll", System.Type.GetType("System.String"));
				
				dC = null;
				
				dsFlds.Tables.Add("TBLOMTASK");
				
				dR = dsFlds.Tables["TBLOMTASK"].NewRow();
				dsFlds.Tables["TBLOMTASK"].Rows.Add(dR);
				
				dC = dsFlds.Tables["TBLOMTASK"].Columns;
				dC.Add("CTLID", System.Type.GetType("System.String"));
				dC.Add("ENABLE", System.Type.GetType("System.String"));
				dC.Add("VISIBLE", System.Type.GetType("System.String"));
				dC.Add("READONLY", System.Type.GetType("System.String"));
				dC.Add("ROWHIDE", System.Type.GetType("System.String"));
				dC.Add("CLEARCTL", System.Type.GetType("System.String"));
				dC.Add("FOCUSTOCTRL", System.Type.GetType("System.String"));
				
				dC = null;
			}
			catch (Exception ex)
			{
				// Records the exception in the Visual Basic Err object, and throw then rethrows it
				// with its original stack. Every method in this class handles errors this way, so
				// none of them swallows an exception.
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Assign the User Input to the dataset
		/// </summary>
		/// <returns>object</returns>
		public object FnAssignToDataset()
		{
			object functionReturnValue = null;
			
			DataRow dR = null;
			
			try
			{
				
				// Each table is written only at row 0. If the table has been emptied, for example
				// after dsFlds is reloaded from XML, a blank row is added first so that Rows[0]
				// cannot fail. The same guard comes before every table in the retrieve and clear
				// methods.
				if (dsFlds.Tables["FAS_tGLCatgMst"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
					dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["FAS_tGLCatgMst"].Rows[0];
				dR["DCatgPurpId"] = DTXTCatgPurpId.Text.ToString();
				dR["CatgPurpId"] = TXTCatgPurpId.Text.ToString();
				dR["CatgId"] = TXTCatgId.Text.ToString();
				dR["CatgName"] = TXTCatgName.Text.ToString();
				dR = null;
				
				if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["TBLCONTROL"].Rows[0];
				// The grid's XML, totals XML, deleted rows and record count are stored in
				// TBLCONTROL. FnRetriveFromDs writes them back to the same four grid properties,
				// so the grid's state travels with dsFlds.
				dR["CatgHeadLnk_GrdXml"] = GRDCatgHeadLnk.GetGridXml;
				dR["CatgHeadLnk_TotXml"] = GRDCatgHeadLnk.GetTotXml;
				dR["CatgHeadLnk_DelRows"] = GRDCatgHeadLnk.GetDelRows;
				dR["CatgHeadLnk_GridRecCnt"] = GRDCatgHeadLnk.GetRecCnt;
				dR["OprBrID"] = HDNOprBrID.Value.ToString();
				dR = null;
				
				if (dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["FAS_tGLCatgHeadlnk"].NewRow();
					dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows[0];
				// SelectedItem is read directly, so CBOPurpType must have a selected item when
				// this runs. The stored value is the item's Value, which FnRetriveFromDs later
				// matches with FindByValue.
				dR["PurpType"] = CBOPurpType.SelectedItem.Value.ToString();
				dR["PrdId"] = TXTPrdId.Text.ToString();
				dR["DGLHeadId"] = DTXTGLHeadId.Text.ToString();
				dR["GLHeadId"] = TXTGLHeadId.Text.ToString();
				dR["DCatgId_FAS_tGLCatgHeadlnk"] = DTXTCatgId_FAS_tGLCatgHeadlnk.Text.ToString();
				dR["CatgId_FAS_tGLCatgHeadlnk"] = TXTCatgId_FAS_tGLCatgHeadlnk.Text.ToString();
				dR["Type"] = TXTType.Text.ToString();
				dR["SeqNo"] = TXTSeqNo.Text.ToString();
				dR = null;
				
				if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
				dR["HDU_PK_ID"] = HDN_HDU_PK_ID.Value.ToString();
				dR["URL"] = HDN_URL.Value.ToString();
				dR["DynTlBrChange"] = HdnDynTlBrChange.Value.ToString();
				dR["DisableAll"] = HDNDisableAll.Value.ToString();
				dR = null;
				
				// TBLOMTASK takes no values from controls here. Its row 0 only has to exist before
				// dsFlds is handed to ProcClearOMTaskDS, and because the argument is passed by
				// ref, that call may also replace the dsFlds reference itself.
				if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(dR);
				}
				
				// ProcClearOMTaskDS
				ProcClearOMTaskDS(ref dsFlds);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Reverses FnAssignToDataset. It fills the status labels from FnRtnColValue, then fills
		/// each control from row 0 of its table, passing every value through FnChkDBNull with the
		/// column's type name before converting it. A missing row is first added blank, so on an
		/// empty table the controls receive whatever FnChkDBNull yields for DBNull.
		/// </summary>
		public object FnRetriveFromDs()
		{
			object functionReturnValue = null;
			
			DataRow dR = null;
			
			try
			{
				sbRecStatus.InnerText = FnRtnColValue("evRecStatus");
				
				sbRecModifiedStatus.InnerText = FnRtnColValue("evRecModifiedStatus");
				
				sbModifiedBy.InnerText = FnRtnColValue("evModifiedBy");
				
				sbModifiedDate.InnerText = FnRtnColValue("evModifiedDate");
				
				if (dsFlds.Tables["FAS_tGLCatgMst"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
					dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["FAS_tGLCatgMst"].Rows[0];
				DTXTCatgPurpId.Text = FnChkDBNull(dR["DCatgPurpId"], "String").ToString();
				TXTCatgPurpId.Text = FnChkDBNull(dR["CatgPurpId"], "String").ToString();
				TXTCatgId.Text = FnChkDBNull(dR["CatgId"], "String").ToString();
				TXTCatgName.Text = FnChkDBNull(dR["CatgName"], "String").ToString();
				dR = null;
				
				if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["TBLCONTROL"].Rows[0];
				GRDCatgHeadLnk.GetGridXml = FnChkDBNull(dR["CatgHeadLnk_GrdXml"], "String").ToString();
				GRDCatgHeadLnk.GetTotXml = FnChkDBNull(dR["CatgHeadLnk_TotXml"], "String").ToString();
				GRDCatgHeadLnk.GetDelRows = FnChkDBNull(dR["CatgHeadLnk_DelRows"], "String").ToString();
				// The count is stored as Int32, so it goes through Conversions.ToInteger rather
				// than ToString before it reaches the grid.
				GRDCatgHeadLnk.GetRecCnt = Conversions.ToInteger(FnChkDBNull(dR["CatgHeadLnk_GridRecCnt"], "Int32"));
				HDNOprBrID.Value = FnChkDBNull(dR["OprBrID"], "String").ToString();
				dR = null;
				
				if (dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["FAS_tGLCatgHeadlnk"].NewRow();
					dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows[0];
				CBOPurpType.ClearSelection();
				// FindByValue returns null when the stored PurpType is not one of the list items;
				// the list is then left with nothing selected. ClearSelection must run first,
				// because a drop-down list that ends up with two selected items fails when it
				// renders.
				ListItem itmPurpType = CBOPurpType.Items.FindByValue(FnChkDBNull(dR["PurpType"], "String").ToString());
				if (itmPurpType != null) itmPurpType.Selected = true;
				TXTPrdId.Text = FnChkDBNull(dR["PrdId"], "String").ToString();
				DTXTGLHeadId.Text = FnChkDBNull(dR["DGLHeadId"], "String").ToString();
				TXTGLHeadId.Text = FnChkDBNull(dR["GLHeadId"], "String").ToString();
				DTXTCatgId_FAS_tGLCatgHeadlnk.Text = FnChkDBNull(dR["DCatgId_FAS_tGLCatgHeadlnk"], "String").ToString();
				TXTCatgId_FAS_tGLCatgHeadlnk.Text = FnChkDBNull(dR["CatgId_FAS_tGLCatgHeadlnk"], "String").ToString();
				TXTType.Text = FnChkDBNull(dR["Type"], "String").ToString();
				TXTSeqNo.Text = FnChkDBNull(dR["SeqNo"], "String").ToString();
				dR = null;
				
				if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
				HDN_HDU_PK_ID.Value = FnChkDBNull(dR["HDU_PK_ID"], "String").ToString();
				HDN_URL.Value = FnChkDBNull(dR["URL"], "String").ToString();
				HdnDynTlBrChange.Value = FnChkDBNull(dR["DynTlBrChange"], "String").ToString();
				HDNDisableAll.Value = FnChkDBNull(dR["DisableAll"], "String").ToString();
				dR = null;
				
				if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(dR);
				}
				
				// TBLOMTASK has just been given a row 0 if it lacked one, so FnGetOMTaskGroup
				// always receives a dataset in which that row exists.
				FnGetOMTaskGroup(dsFlds);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		public object FnClearParentFrmCtls()
		{
			object functionReturnValue = null;
			
			try
			{
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Blanks the non-key fields, resets the grid and clears the PurpType selection. The
		/// category purpose and category ids are left to FnClearKeyCtls, and HDNOprBrID is not
		/// reset here. Both the display (DTXT) and entry (TXT) boxes are cleared, whereas
		/// FnEnableCtls toggles only the entry boxes.
		/// </summary>
		public object FnClearCtls()
		{
			object functionReturnValue = null;
			
			try
			{
				
				// Looping can't be added since all the fields belong to different tables
				TXTCatgName.Text = "";
				GRDCatgHeadLnk.ClearGrid();
				CBOPurpType.ClearSelection();
				TXTPrdId.Text = "";
				DTXTGLHeadId.Text = "";
				TXTGLHeadId.Text = "";
				DTXTCatgId_FAS_tGLCatgHeadlnk.Text = "";
				TXTCatgId_FAS_tGLCatgHeadlnk.Text = "";
				TXTType.Text = "";
				TXTSeqNo.Text = "";
				HDN_HDU_PK_ID.Value = "";
				HDN_URL.Value = "";
				HdnDynTlBrChange.Value = "";
				HDNDisableAll.Value = "";
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		public object FnClearParentFrmKeyCtls()
		{
			object functionReturnValue = null;
			
			try
			{
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Blanks the key fields, which are the category purpose id with its display box and the
		/// category id; FnClearCtls covers the remaining fields.
		/// </summary>
		public object FnClearKeyCtls()
		{
			object functionReturnValue = null;
			
			try
			{
				
				// Looping can't be added since all the fields belong to different tables
				DTXTCatgPurpId.Text = "";
				TXTCatgPurpId.Text = "";
				TXTCatgId.Text = "";
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Puts focus on TXTCatgName, the first non-key field, in either page mode, but only while
		/// it is enabled. When the control is disabled, no focus is set at all.
		/// </summary>
		public object FnFocusToFirstCtl()
		{
			object functionReturnValue = null;
			
			try
			{
				
				if (IsChildPage)
				{
					if (TXTCatgName.Enabled)
					{
						this.SetFocus("TXTCatgName");
					}
				}
				else
				{
					if (TXTCatgName.Enabled)
					{
						this.SetFocus("TXTCatgName");
					}
				}
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		public object FnEnableParentFrmCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Sets Enabled on each non-key entry control and on the grid. btnAddToGRDCatgHeadLnk
		/// exposes Disabled instead, so it takes the inverted flag. Display boxes such as
		/// DTXTGLHeadId are not changed here.
		/// </summary>
		public object FnEnableCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
				// Looping can't be added since all the fields belong to different tables
				TXTCatgName.Enabled = Enabled;
				GRDCatgHeadLnk.Enabled = Enabled;
				btnAddToGRDCatgHeadLnk.Disabled = !Enabled;
				CBOPurpType.Enabled = Enabled;
				TXTPrdId.Enabled = Enabled;
				TXTGLHeadId.Enabled = Enabled;
				TXTCatgId_FAS_tGLCatgHeadlnk.Enabled = Enabled;
				TXTType.Enabled = Enabled;
				TXTSeqNo.Enabled = Enabled;
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		public object FnEnableParentFrmBtnCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		public object FnEnableBtnCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		public object FnEnableParentFrmKeyCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Toggles only the two key entry boxes. DTXTCatgPurpId is not changed, and the look-up
		/// buttons for these keys are handled by FnEnableSubKeyCtls.
		/// </summary>
		public object FnEnableKeyCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
				// Looping can't be added since all the fields belong to different tables
				TXTCatgPurpId.Enabled = Enabled;
				TXTCatgId.Enabled = Enabled;
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		public object FnEnableParentFrmSubKeyCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Enables or disables the look-up buttons for the two key fields and swaps their CSS
		/// class. Class is removed before it is added, so each button ends with a single value:
		/// find when enabled and finddisabled when disabled, matching its Disabled state.
		/// </summary>
		public object FnEnableSubKeyCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
				// Looping can't be added since all the fields belong to different tables
				TTFTXTCatgPurpId.Disabled = !Enabled;
				TTFTXTCatgId.Disabled = !Enabled;
				
				TTFTXTCatgPurpId.Attributes.Remove("Class");
				TTFTXTCatgId.Attributes.Remove("Class");
				
				if (Enabled == true)
				{
					 TTFTXTCatgPurpId.Attributes.Add("Class", "find");
					 TTFTXTCatgId.Attributes.Add("Class", "find");
				}
				else
				{
					 TTFTXTCatgPurpId.Attributes.Add("Class", "finddisabled");
					 TTFTXTCatgId.Attributes.Add("Class", "finddisabled");
				}
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		public object FnEnableParentFrmSubCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Follows the same pattern as FnEnableSubKeyCtls, here for the look-up buttons of the
		/// non-key category id, GL head and product fields.
		/// </summary>
		public object FnEnableSubCtls(bool Enabled)
		{
			object functionReturnValue = null;
			
			try
			{
				
				// Looping can't be added since all the fields belong to different tables
				TTFTXTCatgId_FAS_tGLCatgHeadlnk.Disabled = !Enabled;
				TTFTXTGLHeadId.Disabled = !Enabled;
				TTFTXTPrdId.Disabled = !Enabled;
				
				TTFTXTCatgId_FAS_tGLCatgHeadlnk.Attributes.Remove("Class");
				TTFTXTGLHeadId.Attributes.Remove("Class");
				TTFTXTPrdId.Attributes.Remove("Class");
				
				if (Enabled == true)
				{
					 TTFTXTCatgId_FAS_tGLCatgHeadlnk.Attributes.Add("Class", "find");
					 TTFTXTGLHeadId.Attributes.Add("Class", "find");
					 TTFTXTPrdId.Attributes.Add("Class", "find");
				}
				else
				{
					 TTFTXTCatgId_FAS_tGLCatgHeadlnk.Attributes.Add("Class", "finddisabled");
					 TTFTXTGLHeadId.Attributes.Add("Class", "finddisabled");
					 TTFTXTPrdId.Attributes.Add("Class", "finddisabled");
				}
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Only the SetXml path does anything: it copies column CtlName of row 0 in table TableName
		/// into the hidden field Hdnxml. An unknown table name leaves Tables[TableName] null and
		/// throws, an unknown column throws an ArgumentException, and an empty table throws on
		/// Rows[0]. With SetXml false nothing changes, and the method always returns null.
		/// </summary>
		public object FnGetOrSetAddDet(string CtlName, string TableName, bool SetXml)
		{
			object functionReturnValue = null;
			
			try
			{
				if (SetXml == true)
				{
					Hdnxml.Value = Conversions.ToString(dsFlds.Tables[TableName].Rows[0][CtlName]);
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Resets row 0 of every table to empty strings rather than DBNull, adding any missing row
		/// first, and then passes dsFlds to ProcClearOMTaskDS as FnAssignToDataset does. The
		/// controls are not touched here; FnClearCtls and FnClearKeyCtls handle them.
		/// </summary>
		public object FnClearDataset()
		{
			object functionReturnValue = null;
			
			DataRow dR = null;
			
			try
			{
				
				if (dsFlds.Tables["FAS_tGLCatgMst"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
					dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["FAS_tGLCatgMst"].Rows[0];
				dR["DCatgPurpId"] = "";
				dR["CatgPurpId"] = "";
				dR["CatgId"] = "";
				dR["CatgName"] = "";
				dR = null;
				
				if (dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["TBLCONTROL"].Rows[0];
				dR["CatgHeadLnk_GrdXml"] = "";
				dR["CatgHeadLnk_TotXml"] = "";
				dR["CatgHeadLnk_DelRows"] = "";
				// This column is Int32, and an empty string cannot be converted to it, so the
				// count resets to 0.
				dR["CatgHeadLnk_GridRecCnt"] = 0;
				dR["OprBrID"] = "";
				dR = null;
				
				if (dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["FAS_tGLCatgHeadlnk"].NewRow();
					dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["FAS_tGLCatgHeadlnk"].Rows[0];
				dR["PurpType"] = "";
				dR["PrdId"] = "";
				dR["DGLHeadId"] = "";
				dR["GLHeadId"] = "";
				dR["DCatgId_FAS_tGLCatgHeadlnk"] = "";
				dR["CatgId_FAS_tGLCatgHeadlnk"] = "";
				dR["Type"] = "";
				dR["SeqNo"] = "";
				dR = null;
				
				if (dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(dR);
				}
				
				dR = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
				dR["HDU_PK_ID"] = "";
				dR["URL"] = "";
				dR["DynTlBrChange"] = "";
				dR["DisableAll"] = "";
				dR = null;
				
				if (dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0)
				{
					dR = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(dR);
				}
				
				// ProcClearOMTaskDS
				ProcClearOMTaskDS(ref dsFlds);
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Switches the form between key entry and detail entry. With ShwNonKeyflds true, the
		/// non-key controls and their look-ups are enabled while the key controls and their
		/// look-ups are disabled; false does the opposite. On a child page every parent-frame group
		/// is disabled whatever the flag says. Unless IsSetFocus is false, focus then moves to
		/// TXTCatgName when the flag is true or to TXTCatgPurpId when it is false.
		/// </summary>
		public object FnShowNonKeyFlds(bool ShwNonKeyflds, bool IsSetFocus = true)
		{
			object functionReturnValue = null;
			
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
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Mirrors FnFocusToFirstCtl on the key side: focus goes to TXTCatgPurpId, the first key
		/// field, only while it is enabled.
		/// </summary>
		public object FnFocusToFirstKCtl()
		{
			object functionReturnValue = null;
			
			try
			{
				 if (IsChildPage)
				{
					if (TXTCatgPurpId.Enabled)
					{
						this.SetFocus("TXTCatgPurpId");
					}
				}
				else
				{
					if (TXTCatgPurpId.Enabled)
					{
						this.SetFocus("TXTCatgPurpId");
					}
				}
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
		
		/// <summary>
		/// Saves the form by copying the controls into dsFlds, stamping evDateTime, and serializing
		/// ColnEntVar and dsFlds to XML for objOMan.FnSetToDB, with blnAllowOverride passed as a
		/// string. Item 0 of the reply is returned to the caller. FnExecuteTask(false) runs last,
		/// after dsFlds holds the reply.
		/// </summary>
		public object FnExecuteValues()
		{
			object functionReturnValue = null;
			
			try
			{
				
				// This must run first; otherwise the XML built below would carry the dataset's
				// previous values instead of what is on the screen.
				this.FnAssignToDataset();
				// The stamp is the current date formatted with the application-wide DateFormat,
				// then two spaces, then the TimeSpan text of the time of day. For example, at
				// 14:05:09.25 the time part reads 14:05:09.2500000.
				this.FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + System.DateTime.Now.TimeOfDay.ToString(), false);
				string[] retResult = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ref ColnEntVar, ref dsFlds, ref StrErrMsg), Conversions.ToString(blnAllowOverride));
				// Reads item 1 of the reply back into ColnEntVar and dsFlds by ref, using
				// StrDetXmlSchema. retResult[1] throws an IndexOutOfRangeException if the reply
				// has fewer than two items.
				objXmlMsg.FuncGetXMLString(retResult[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				functionReturnValue = retResult[0];
				FnExecuteTask(false);
				
			}
			catch (Exception ex)
			{
				ProjectData.SetProjectError(ex);
				throw;
			}
			
			return functionReturnValue;
		}
	}
}
