/*
 * Keeps the form's data in the dataset field dsFlds, which holds five tables and uses only row 0
 * of each. FnInitDataset builds that schema, and the methods that follow look tables up by name,
 * so it must run first. FnAssignToDataset copies control values into the rows, FnRetriveFromDs
 * copies them back to the controls, and FnClearDataset blanks them. FnExecuteValues, FnPrintValues
 * and FnUIEventRtnFuncs send the filled dataset to objOMan as XML, then load the reply back into
 * dsFlds. The enable, clear and focus methods switch the form between key entry and detail entry,
 * and FnShowNonKeyFlds drives that switch.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.SessionState;
using System.Data.OleDb;
using TTDateWeb;
using THEMEPROCBS;
using THEMEPROCBSFRW;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace PELROBEX
{
	public partial class UL_IRTimeBucket_View : System.Web.UI.Page
	{
		#region "Dataset Functions"

		/// <summary>
		/// Replaces dsFlds with a new dataset, so any values held in the old one are lost. Each
		/// table gets one row added before its columns exist. When columns are added afterwards,
		/// that row holds DBNull in every new cell until something assigns it, and FnRetriveFromDs
		/// reads those cells through FnChkDBNull. The method always returns null and rethrows any
		/// failure unchanged.
		/// </summary>
		public object FnInitDataset()
		{
			object functionReturnValue = null;
			try
			{
dsFlds = new DataSet();
dsFlds.DataSetName = "DETAIL";
dsFlds.Tables.Add("FAS_tGLCatgMst");
System.Data.DataColumnCollection oColmns = null;
System.Data.DataRow oNewRow = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(oNewRow);
oColmns = dsFlds.Tables["FAS_tGLCatgMst"].Columns;
oColmns.Add("CatgPurpId", Type.GetType("System.String"));
dsFlds.Tables.Add("PELROBEX_tTimeBktData");
oNewRow = dsFlds.Tables["PELROBEX_tTimeBktData"].NewRow();
dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Add(oNewRow);
oColmns = dsFlds.Tables["PELROBEX_tTimeBktData"].Columns;
oColmns.Add("DCataID", Type.GetType("System.String"));
oColmns.Add("CataID", Type.GetType("System.String"));
oColmns.Add("DBrId", Type.GetType("System.String"));
oColmns.Add("BrId", Type.GetType("System.String"));
oColmns.Add("DPrdId", Type.GetType("System.String"));
oColmns.Add("PrdId", Type.GetType("System.String"));
oColmns.Add("AsOnDate", Type.GetType("System.String"));
oColmns.Add("TimeBktID", Type.GetType("System.String"));
oColmns.Add("Type", Type.GetType("System.String"));
oColmns.Add("Amount", Type.GetType("System.String"));
dsFlds.Tables.Add("TBLCONTROL");
oNewRow = dsFlds.Tables["TBLCONTROL"].NewRow();
dsFlds.Tables["TBLCONTROL"].Rows.Add(oNewRow);
oColmns = dsFlds.Tables["TBLCONTROL"].Columns;
oColmns.Add("oprtnBranch", Type.GetType("System.String"));
oColmns.Add("MnuID", Type.GetType("System.String"));
oColmns.Add("GrdTimeBkt_GrdXml", Type.GetType("System.String"));
oColmns.Add("GrdTimeBkt_TotXml", Type.GetType("System.String"));
oColmns.Add("GrdTimeBkt_DelRows", Type.GetType("System.String"));
// This is the only Int32 column. For that reason FnClearDataset resets it to 0 rather than "", and
// FnRetriveFromDs reads it with Conversions.ToInteger.
oColmns.Add("GrdTimeBkt_GridRecCnt", Type.GetType("System.Int32"));
dsFlds.Tables.Add("TBLCONTROLDEF");
oNewRow = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(oNewRow);
oColmns = dsFlds.Tables["TBLCONTROLDEF"].Columns;
oColmns.Add("HDU_PK_ID", Type.GetType("System.String"));
oColmns.Add("URL", Type.GetType("System.String"));
oColmns.Add("DynTlBrChange", Type.GetType("System.String"));
oColmns.Add("DisableAll", Type.GetType("System.String"));
dsFlds.Tables.Add("TBLOMTASK");
oNewRow = dsFlds.Tables["TBLOMTASK"].NewRow();
dsFlds.Tables["TBLOMTASK"].Rows.Add(oNewRow);
oColmns = dsFlds.Tables["TBLOMTASK"].Columns;
// No control values are copied into TBLOMTASK here or in FnAssignToDataset. The table is only
// handed to ProcClearOMTaskDS and FnGetOMTaskGroup.
oColmns.Add("CTLID", Type.GetType("System.String"));
oColmns.Add("ENABLE", Type.GetType("System.String"));
oColmns.Add("VISIBLE", Type.GetType("System.String"));
oColmns.Add("READONLY", Type.GetType("System.String"));
oColmns.Add("ROWHIDE", Type.GetType("System.String"));
oColmns.Add("CLEARCTL", Type.GetType("System.String"));
oColmns.Add("FOCUSTOCTRL", Type.GetType("System.String"));
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Copies every form control into row 0 of its table. Before each table's row 0 is indexed,
		/// the method adds a row if the table is empty, so an emptied table does not cause an
		/// IndexOutOfRangeException. A table that was never created makes Tables[name] return null
		/// and throws, which is why FnInitDataset must run first.
		/// </summary>
		public object FnAssignToDataset()
		{
			object functionReturnValue = null;
			try
			{
if ((dsFlds.Tables["FAS_tGLCatgMst"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(oNewRow);
}
DataRow FAS_tGLCatgMst_Row = dsFlds.Tables["FAS_tGLCatgMst"].Rows[0];
// If the list has no selected item, SelectedItem is null and this line throws. The exception then
// leaves through the rethrow below.
FAS_tGLCatgMst_Row["CatgPurpId"] = CBOCatgPurpId.SelectedItem.Value.ToString();
if ((dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["PELROBEX_tTimeBktData"].NewRow();
dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Add(oNewRow);
}
DataRow PELROBEX_tTimeBktData_Row = dsFlds.Tables["PELROBEX_tTimeBktData"].Rows[0];
// The D-prefixed text boxes and their plain counterparts are stored in separate columns. Each pair
// travels side by side through the dataset.
PELROBEX_tTimeBktData_Row["DCataID"] = DTXTCataID.Text.ToString();
PELROBEX_tTimeBktData_Row["CataID"] = TXTCataID.Text.ToString();
PELROBEX_tTimeBktData_Row["DBrId"] = DTXTBrId.Text.ToString();
PELROBEX_tTimeBktData_Row["BrId"] = TXTBrId.Text.ToString();
PELROBEX_tTimeBktData_Row["DPrdId"] = DTXTPrdId.Text.ToString();
PELROBEX_tTimeBktData_Row["PrdId"] = TXTPrdId.Text.ToString();
PELROBEX_tTimeBktData_Row["AsOnDate"] = TXTAsOnDate.Text.ToString();
PELROBEX_tTimeBktData_Row["TimeBktID"] = VLBTimeBktID.Text.ToString();
PELROBEX_tTimeBktData_Row["Type"] = VLBType.Text.ToString();
PELROBEX_tTimeBktData_Row["Amount"] = VLBAmount.Text.ToString();
if ((dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["TBLCONTROL"].NewRow();
dsFlds.Tables["TBLCONTROL"].Rows.Add(oNewRow);
}
DataRow TBLCONTROL_Row = dsFlds.Tables["TBLCONTROL"].Rows[0];
TBLCONTROL_Row["oprtnBranch"] = HDNoprtnBranch.Value.ToString();
TBLCONTROL_Row["MnuID"] = HDNMnuID.Value.ToString();
// The grid's state is stored as four values: grid XML, totals XML, deleted rows and record count.
// FnRetriveFromDs writes the same four back through the grid's properties.
TBLCONTROL_Row["GrdTimeBkt_GrdXml"] = GRDGrdTimeBkt.GetGridXml;
TBLCONTROL_Row["GrdTimeBkt_TotXml"] = GRDGrdTimeBkt.GetTotXml;
TBLCONTROL_Row["GrdTimeBkt_DelRows"] = GRDGrdTimeBkt.GetDelRows;
TBLCONTROL_Row["GrdTimeBkt_GridRecCnt"] = GRDGrdTimeBkt.GetRecCnt;
if ((dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(oNewRow);
}
DataRow TBLCONTROLDEF_Row = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
TBLCONTROLDEF_Row["HDU_PK_ID"] = HDN_HDU_PK_ID.Value.ToString();
TBLCONTROLDEF_Row["URL"] = HDN_URL.Value.ToString();
TBLCONTROLDEF_Row["DynTlBrChange"] = HdnDynTlBrChange.Value.ToString();
TBLCONTROLDEF_Row["DisableAll"] = HDNDisableAll.Value.ToString();
if ((dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["TBLOMTASK"].NewRow();
dsFlds.Tables["TBLOMTASK"].Rows.Add(oNewRow);
}
// dsFlds is passed by ref, so this call may replace the dataset that later code reads.
ProcClearOMTaskDS(ref dsFlds);
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Reverses FnAssignToDataset: it fills the status bar and every control from row 0 of each
		/// table. Each value passes through FnChkDBNull with a type name, so a cell never assigned
		/// since FnInitDataset can be converted. A missing row is created first, which makes the
		/// fields show whatever FnChkDBNull returns for DBNull.
		/// </summary>
		public object FnRetriveFromDs()
		{
			object functionReturnValue = null;
			try
			{
// The four status-bar texts come from FnRtnColValue, not from the dataset tables.
sbRecStatus.InnerText = FnRtnColValue("evRecStatus");
sbRecModifiedStatus.InnerText = FnRtnColValue("evRecModifiedStatus");
sbModifiedBy.InnerText = FnRtnColValue("evModifiedBy");
sbModifiedDate.InnerText = FnRtnColValue("evModifiedDate");
if ((dsFlds.Tables["FAS_tGLCatgMst"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(oNewRow);
}
DataRow FAS_tGLCatgMst_Row = dsFlds.Tables["FAS_tGLCatgMst"].Rows[0];
// Clearing the selection first keeps an earlier choice from staying selected when the stored value
// matches no item.
CBOCatgPurpId.ClearSelection();
// FindByValue returns null when no item has this value; the list is then left with nothing selected.
ListItem itmCatgPurpId = CBOCatgPurpId.Items.FindByValue(Conversions.ToString(FnChkDBNull(FAS_tGLCatgMst_Row["CatgPurpId"], "String")));
if (itmCatgPurpId != null) itmCatgPurpId.Selected = true;
if ((dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["PELROBEX_tTimeBktData"].NewRow();
dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Add(oNewRow);
}
DataRow PELROBEX_tTimeBktData_Row = dsFlds.Tables["PELROBEX_tTimeBktData"].Rows[0];
DTXTCataID.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["DCataID"], "String"));
TXTCataID.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["CataID"], "String"));
DTXTBrId.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["DBrId"], "String"));
TXTBrId.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["BrId"], "String"));
DTXTPrdId.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["DPrdId"], "String"));
TXTPrdId.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["PrdId"], "String"));
TXTAsOnDate.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["AsOnDate"], "String"));
VLBTimeBktID.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["TimeBktID"], "String"));
VLBType.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["Type"], "String"));
VLBAmount.Text = Conversions.ToString(FnChkDBNull(PELROBEX_tTimeBktData_Row["Amount"], "String"));
if ((dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["TBLCONTROL"].NewRow();
dsFlds.Tables["TBLCONTROL"].Rows.Add(oNewRow);
}
DataRow TBLCONTROL_Row = dsFlds.Tables["TBLCONTROL"].Rows[0];
HDNoprtnBranch.Value = Conversions.ToString(FnChkDBNull(TBLCONTROL_Row["oprtnBranch"], "String"));
HDNMnuID.Value = Conversions.ToString(FnChkDBNull(TBLCONTROL_Row["MnuID"], "String"));
GRDGrdTimeBkt.GetGridXml = Conversions.ToString(FnChkDBNull(TBLCONTROL_Row["GrdTimeBkt_GrdXml"], "String"));
GRDGrdTimeBkt.GetTotXml = Conversions.ToString(FnChkDBNull(TBLCONTROL_Row["GrdTimeBkt_TotXml"], "String"));
GRDGrdTimeBkt.GetDelRows = Conversions.ToString(FnChkDBNull(TBLCONTROL_Row["GrdTimeBkt_DelRows"], "String"));
// The "Int32" hint pairs with Conversions.ToInteger. The other fields use "String" because their
// columns are strings.
GRDGrdTimeBkt.GetRecCnt = Conversions.ToInteger(FnChkDBNull(TBLCONTROL_Row["GrdTimeBkt_GridRecCnt"], "Int32"));
if ((dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(oNewRow);
}
DataRow TBLCONTROLDEF_Row = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
HDN_HDU_PK_ID.Value = Conversions.ToString(FnChkDBNull(TBLCONTROLDEF_Row["HDU_PK_ID"], "String"));
HDN_URL.Value = Conversions.ToString(FnChkDBNull(TBLCONTROLDEF_Row["URL"], "String"));
HdnDynTlBrChange.Value = Conversions.ToString(FnChkDBNull(TBLCONTROLDEF_Row["DynTlBrChange"], "String"));
HDNDisableAll.Value = Conversions.ToString(FnChkDBNull(TBLCONTROLDEF_Row["DisableAll"], "String"));
if ((dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["TBLOMTASK"].NewRow();
dsFlds.Tables["TBLOMTASK"].Rows.Add(oNewRow);
}
// This runs after all other controls are filled and receives the whole dataset.
FnGetOMTaskGroup(dsFlds);
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		#endregion
		#region "Control Functions"

		public object FnClearParentFrmCtls()
		{
			object functionReturnValue = null;
			try
			{
//Do NOTHING
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Clears the detail side only: the grid, the three entry fields and the four hidden fields
		/// between the OM markers. Key fields are cleared separately by FnClearKeyCtls.
		/// HDNoprtnBranch and HDNMnuID are cleared by neither method.
		/// </summary>
		public object FnClearCtls()
		{
			object functionReturnValue = null;
			try
			{
GRDGrdTimeBkt.ClearGrid();
VLBTimeBktID.Text = "";
VLBType.Text = "";
VLBAmount.Text = "";
//OM Start
HDN_HDU_PK_ID.Value = "";
HDN_URL.Value = "";
HdnDynTlBrChange.Value = "";
HDNDisableAll.Value = "";
//OM End
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		public object FnClearParentFrmKeyCtls()
		{
			object functionReturnValue = null;
			try
			{
//Do NOTHING
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Clears the category list selection and all seven key text boxes, including the
		/// D-prefixed ones.
		/// </summary>
		public object FnClearKeyCtls()
		{
			object functionReturnValue = null;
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
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Both branches give the same result: focus moves to VLBTimeBktID only when it is enabled,
		/// so a disabled control never receives focus.
		/// </summary>
		public object FnFocusToFirstCtl()
		{
			object functionReturnValue = null;
			try
			{
				if (this.IsChildPage)
				{
					if (VLBTimeBktID.Enabled)
						SetFocus(VLBTimeBktID.ID);
				}
				else
				{
					if (VLBTimeBktID.Enabled)
						SetFocus(VLBTimeBktID.ID);
				}
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		public object FnEnableParentFrmCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
//Do NOTHING
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// The grid and text boxes use Enabled, but btnAddToGRDGrdTimeBkt uses Disabled, so it
		/// receives the negated flag. Passing true leaves all five usable.
		/// </summary>
		public object FnEnableCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
GRDGrdTimeBkt.Enabled = Enabled;
btnAddToGRDGrdTimeBkt.Disabled = !Enabled;
VLBTimeBktID.Enabled = Enabled;
VLBType.Enabled = Enabled;
VLBAmount.Enabled = Enabled;
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		public object FnEnableParentFrmBtnCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
//Do NOTHING
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		public object FnEnableBtnCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
//Do NOTHING
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		public object FnEnableParentFrmKeyCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
//Do NOTHING
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Only the list and the four plain text boxes are toggled. The D-prefixed text boxes keep
		/// whatever enabled state they already have.
		/// </summary>
		public object FnEnableKeyCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
CBOCatgPurpId.Enabled = Enabled;
TXTCataID.Enabled = Enabled;
TXTBrId.Enabled = Enabled;
TXTPrdId.Enabled = Enabled;
TXTAsOnDate.Enabled = Enabled;
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		public object FnEnableParentFrmSubKeyCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
//Do NOTHING
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Sets both the Disabled flag and the CSS class on the four HTML controls. For example,
		/// Enabled = false gives Disabled = true and Class = "finddisabled"; Enabled = true gives
		/// Disabled = false and Class = "find".
		/// </summary>
		public object FnEnableSubKeyCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
TTFTXTCataID.Disabled = !Enabled;
TTFTXTPrdId.Disabled = !Enabled;
TTFTXTBrId.Disabled = !Enabled;
TTFTXTAsOnDate.Disabled = !Enabled;

// Removing the attribute first means each control is left with exactly the one class value added
// below.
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
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		public object FnEnableParentFrmSubCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
//Do NOTHING
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		public object FnEnableSubCtls(bool Enabled)
		{
			object functionReturnValue = null;
			try
			{
//Do NOTHING
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		#endregion
		#region "Dynamic Grid Functions"

		/// <summary>
		/// Only the SetXml = true case does anything. It copies the cell for column CtlName in row
		/// 0 of table TableName into Hdnxml. With SetXml = false the method returns null and
		/// changes nothing. An unknown table name gives a null table and throws. An unknown column
		/// name throws from the row indexer.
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
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		#endregion
		#region "Page Functions"

		/// <summary>
		/// Blanks every cell in row 0 of each table but leaves the rows in place, so later reads of
		/// Rows[0] still find a row. Missing rows are added first, as in FnAssignToDataset.
		/// </summary>
		public object FnClearDataset()
		{
			object functionReturnValue = null;
			try
			{
if ((dsFlds.Tables["FAS_tGLCatgMst"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["FAS_tGLCatgMst"].NewRow();
dsFlds.Tables["FAS_tGLCatgMst"].Rows.Add(oNewRow);
}
DataRow FAS_tGLCatgMst_Row = dsFlds.Tables["FAS_tGLCatgMst"].Rows[0];
FAS_tGLCatgMst_Row["CatgPurpId"] = "";
if ((dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["PELROBEX_tTimeBktData"].NewRow();
dsFlds.Tables["PELROBEX_tTimeBktData"].Rows.Add(oNewRow);
}
DataRow PELROBEX_tTimeBktData_Row = dsFlds.Tables["PELROBEX_tTimeBktData"].Rows[0];
PELROBEX_tTimeBktData_Row["DCataID"] = "";
PELROBEX_tTimeBktData_Row["CataID"] = "";
PELROBEX_tTimeBktData_Row["DBrId"] = "";
PELROBEX_tTimeBktData_Row["BrId"] = "";
PELROBEX_tTimeBktData_Row["DPrdId"] = "";
PELROBEX_tTimeBktData_Row["PrdId"] = "";
PELROBEX_tTimeBktData_Row["AsOnDate"] = "";
PELROBEX_tTimeBktData_Row["TimeBktID"] = "";
PELROBEX_tTimeBktData_Row["Type"] = "";
PELROBEX_tTimeBktData_Row["Amount"] = "";
if ((dsFlds.Tables["TBLCONTROL"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["TBLCONTROL"].NewRow();
dsFlds.Tables["TBLCONTROL"].Rows.Add(oNewRow);
}
DataRow TBLCONTROL_Row = dsFlds.Tables["TBLCONTROL"].Rows[0];
TBLCONTROL_Row["oprtnBranch"] = "";
TBLCONTROL_Row["MnuID"] = "";
TBLCONTROL_Row["GrdTimeBkt_GrdXml"] = "";
TBLCONTROL_Row["GrdTimeBkt_TotXml"] = "";
TBLCONTROL_Row["GrdTimeBkt_DelRows"] = "";
// The record-count column is Int32, so it is reset to 0. Assigning "" to it would fail the
// column's type conversion.
TBLCONTROL_Row["GrdTimeBkt_GridRecCnt"] = 0;
if ((dsFlds.Tables["TBLCONTROLDEF"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(oNewRow);
}
DataRow TBLCONTROLDEF_Row = dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
TBLCONTROLDEF_Row["HDU_PK_ID"] = "";
TBLCONTROLDEF_Row["URL"] = "";
TBLCONTROLDEF_Row["DynTlBrChange"] = "";
TBLCONTROLDEF_Row["DisableAll"] = "";
if ((dsFlds.Tables["TBLOMTASK"].Rows.Count <= 0))
{
DataRow oNewRow = dsFlds.Tables["TBLOMTASK"].NewRow();
dsFlds.Tables["TBLOMTASK"].Rows.Add(oNewRow);
}
ProcClearOMTaskDS(ref dsFlds);
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Switches the form between key mode and detail mode. Key controls always get the opposite
		/// flag to detail controls. For example, ShwNonKeyflds = true on a non-child page enables
		/// the parent and own detail controls, disables both key sets, and focuses VLBTimeBktID. On
		/// a child page the four parent methods always receive false, whatever the argument.
		/// </summary>
		public object FnShowNonKeyFlds(bool ShwNonKeyflds, bool IsSetFocus = true)
		{
			object functionReturnValue = null;
			try
			{
				if (this.IsChildPage == true)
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
					FnEnableParentFrmKeyCtls((!ShwNonKeyflds));
					FnEnableParentFrmSubKeyCtls((!ShwNonKeyflds));
				}
				FnEnableCtls(ShwNonKeyflds);
				FnEnableSubCtls(ShwNonKeyflds);
				FnEnableKeyCtls((!ShwNonKeyflds));
				FnEnableSubKeyCtls((!ShwNonKeyflds));
				// With IsSetFocus = false the enable states still change, but focus stays where it
				// was.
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
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Both branches give the same result: focus moves to CBOCatgPurpId only when it is
		/// enabled.
		/// </summary>
		public object FnFocusToFirstKCtl()
		{
			object functionReturnValue = null;
			try
			{
				if (this.IsChildPage == true)
				{
					if (CBOCatgPurpId.Enabled)
						SetFocus(CBOCatgPurpId.ID);
				}
				else
				{
					if (CBOCatgPurpId.Enabled)
						SetFocus(CBOCatgPurpId.ID);
				}
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// The order matters. The controls are copied into dsFlds first so the XML sent out holds
		/// the current values. Next the dataset is stamped with evDateTime, serialized and sent
		/// through FnSetToDB. Element 1 of the reply is parsed back into ColnEntVar and dsFlds, and
		/// element 0 is returned. FnExecuteTask runs only after the dataset has been refreshed. A
		/// reply with fewer than two elements throws IndexOutOfRangeException.
		/// </summary>
		public object FnExecuteValues()
		{
			object functionReturnValue = null;
			try
			{
				string[] strValues = null;
				FnAssignToDataset();
				// The value is the date formatted with Global_asax.DateFormat, then two spaces,
				// then TimeOfDay. TimeOfDay is a TimeSpan, so the time part reads like
				// "14:05:09.1234567". Now is read twice, once for each part.
				FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);
				strValues = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), Conversions.ToString(blnAllowOverride));
				// ColnEntVar and dsFlds are passed by ref, so after this call dsFlds may be a
				// different dataset from the one that was sent.
				objXmlMsg.FuncGetXMLString(strValues[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				functionReturnValue = strValues[0];
				FnExecuteTask(false);
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Follows exactly the same steps as FnExecuteValues and calls the same FnSetToDB with the
		/// same arguments.
		/// </summary>
		public object FnPrintValues()
		{
			object functionReturnValue = null;
			try
			{
				string[] strValues = null;
				FnAssignToDataset();
				FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);
				strValues = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), Conversions.ToString(blnAllowOverride));
				objXmlMsg.FuncGetXMLString(strValues[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				functionReturnValue = strValues[0];
				FnExecuteTask(false);
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		/// <summary>
		/// Follows the same assign, stamp, send and reload sequence, but goes through
		/// FnCallFrmUIEvent with the control and event names. The reply is cast to string[], so a
		/// reply of any other type throws InvalidCastException before dsFlds is reloaded. The
		/// method returns element 0 as a string.
		/// </summary>
		public string FnUIEventRtnFuncs(string CtlName, string EventName)
		{
			string functionReturnValue = null;
			try
			{
				string[] strValues = null;
				FnAssignToDataset();
				FnChangeColValues("evDateTime", Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay, false);
				strValues = (string[])objOMan.FnCallFrmUIEvent(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), CtlName, EventName, Conversions.ToString(blnAllowOverride));
				objXmlMsg.FuncGetXMLString(strValues[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				functionReturnValue = strValues[0];
				FnExecuteTask(false);
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion
	}
}
