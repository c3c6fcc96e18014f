using System;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Xml.Serialization;
using System.IO;
using Microsoft.VisualBasic;
using THEMEPROCBS;
using THEMEPROCBSFRW.FRW.TTDeveloper;
using System.Data.OleDb;
using TTDateWeb.NLS;
using Microsoft.VisualBasic.CompilerServices;

namespace PELROBEX
{
	public partial class UL_TimeBucketEnt_Add : System.Web.UI.Page
	{
		// Pattern-07			: Modal Dialog
		// Applicable Version	: 7.1.0

		//-------------
		#region " Dataset Writing "

		#region " FnAssignToDataset "
		public object FnAssignToDataset()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Nomenclature		: Fn<Function Name>
				//Function Name		: FnAssignToDataset
				//Function Purpose	: To assign a value to the XML File
				//Pattern-07 Desc.	: table name is converted to variables

				DataRow DSADD;

				//Asgn col to dataset (logic start)
				if ((dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Count < 1)) {
					// Each table is kept at one row; a missing row is created so Rows[0] below
					// always exists.
					DSADD  = dsFlds.Tables["PELROBEX_tTimeBktEnt"].NewRow();
					dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Add(DSADD);
				}
				DataRow dsRow= dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows[0];
				// The key control is cast to TextBox because it is declared as a more general
				// control type.
				dsRow["TimeBktID"] = ((TextBox)TXTTimeBktID).Text.ToString(); //Pattern-07 Modification  
				dsRow["Purpose"] = CBOPurpose.SelectedItem.Value.ToString();
				dsRow["LowerLmtYrs"] = TTNLowerLmtYrs.NumericValue; 
				dsRow["UpperLmtYrs"] = TTNUpperLmtYrs.NumericValue; 
				dsRow["LowerLmtMns"] = TTNLowerLmtMns.NumericValue; 
				dsRow["UpperLmtMns"] = TTNUpperLmtMns.NumericValue; 
				dsRow["LowerLmtDays"] = TTNLowerLmtDays.NumericValue; 
				dsRow["UpperLmtDays"] = TTNUpperLmtDays.NumericValue; 
				// The description is encoded before storage and decoded in FnRetriveFromDs; both
				// sides must keep the same encoder.
				dsRow["Description"] = objEncoder.Encode(MULDescription.Text.ToString());
				dsRow["SeqNo"] = TTNSeqNo.NumericValue; 
				dsRow = null;

				DataRow DSTBLCONTROL;
				if ((dsFlds.Tables["TBLCONTROL"].Rows.Count < 1)) {
					DSTBLCONTROL  = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(DSTBLCONTROL);
				}
				DataRow dsRowTBLCONTROL= dsFlds.Tables["TBLCONTROL"].Rows[0];
				dsRowTBLCONTROL["OprBrID"] = HDNOprBrID.Value.ToString();
				dsRowTBLCONTROL = null;

				//'User defined Control names and variables mapping 
				DataRow DSTBLCONTROLDEF;
				if ((dsFlds.Tables["TBLCONTROLDEF"].Rows.Count < 1)) {
					DSTBLCONTROLDEF  = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(DSTBLCONTROLDEF);
				}
				DataRow dsRowTBLCONTROLDEF= dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
				dsRowTBLCONTROLDEF["HDU_PK_ID"] = HDN_HDU_PK_ID.Value.ToString();
				dsRowTBLCONTROLDEF["URL"] = HDN_URL.Value.ToString();
				dsRowTBLCONTROLDEF["DynTlBrChange"] = HdnDynTlBrChange.Value.ToString();
				dsRowTBLCONTROLDEF = null;

				//Asgn col to dataset (logic end)
				//for task
				DataRow DSTASK;
				if ((dsFlds.Tables["TBLOMTASK"].Rows.Count < 1)) {
					DSTASK  = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(DSTASK);
				}
				// The task table is given a row first so ProcClearOMTaskDS has a row to clear
				// before the dataset is sent.
				ProcClearOMTaskDS(ref dsFlds);
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnAssignToDataset "

		#region " FnRetriveFromDs "
		/// <summary>
		/// Fills the controls from the first row of each table, creating empty rows when a table
		/// has none.
		/// </summary>
		public object FnRetriveFromDs()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Nomenclature		: Fn<Function Name>
				//Function Name		: FnRetriveFromDs
				//Function Purpose	: To retrive the value from XML DS
				//Pattern-07 Desc.	: table name is converted to variables
				sbRecStatus.InnerText = FnRtnColValue("evRecStatus");
				sbRecModifiedStatus.InnerText = FnRtnColValue("evRecModifiedStatus");
				sbModifiedBy.InnerText = FnRtnColValue("evModifiedBy");
				sbModifiedDate.InnerText = FnRtnColValue("evModifiedDate");

				DataRow DSADD;
				if ((dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Count < 1)) {
					DSADD  = dsFlds.Tables["PELROBEX_tTimeBktEnt"].NewRow();
					dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Add(DSADD);
				}
				DataRow dsRow= dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows[0];
				((TextBox)TXTTimeBktID).Text = Conversions.ToString(FnChkDBNull((dsRow["TimeBktID"]), "String"));
				CBOPurpose.ClearSelection();
				// FindByValue returns null when the stored purpose is not in the list, which is then
				// left with nothing selected; ClearSelection first keeps a single item selected.
				ListItem itmPurpose = CBOPurpose.Items.FindByValue(Conversions.ToString(FnChkDBNull((dsRow["Purpose"]), "String")));
				if (itmPurpose != null) itmPurpose.Selected = true;
				((TextBox)TTNLowerLmtYrs).Text = Conversions.ToString(FnChkDBNull((dsRow["LowerLmtYrs"]), "Double"));
				((TextBox)TTNUpperLmtYrs).Text = Conversions.ToString(FnChkDBNull((dsRow["UpperLmtYrs"]), "Double"));
				((TextBox)TTNLowerLmtMns).Text = Conversions.ToString(FnChkDBNull((dsRow["LowerLmtMns"]), "Double"));
				((TextBox)TTNUpperLmtMns).Text = Conversions.ToString(FnChkDBNull((dsRow["UpperLmtMns"]), "Double"));
				((TextBox)TTNLowerLmtDays).Text = Conversions.ToString(FnChkDBNull((dsRow["LowerLmtDays"]), "Double"));
				((TextBox)TTNUpperLmtDays).Text = Conversions.ToString(FnChkDBNull((dsRow["UpperLmtDays"]), "Double"));
				// Decodes what FnAssignToDataset encoded; a DBNull description becomes a string
				// before decoding.
				MULDescription.Text = objEncoder.Decode(Conversions.ToString(FnChkDBNull((dsRow["Description"]), "String")));
				((TextBox)TTNSeqNo).Text = Conversions.ToString(FnChkDBNull((dsRow["SeqNo"]), "Double"));
				dsRow = null;

				DataRow DSTBLCONTROL;
				if ((dsFlds.Tables["TBLCONTROL"].Rows.Count < 1)) {
					DSTBLCONTROL  = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(DSTBLCONTROL);
				}
				DataRow dsRowTBLCONTROL= dsFlds.Tables["TBLCONTROL"].Rows[0];
                HDNOprBrID.Value = Conversions.ToString(FnChkDBNull(dsRowTBLCONTROL["OprBrID"], "String"));
				dsRowTBLCONTROL = null;

				//'User defined Control names and variables mapping
				DataRow DSTBLCONTROLDEF;
				if ((dsFlds.Tables["TBLCONTROLDEF"].Rows.Count < 1)) {
					DSTBLCONTROLDEF  = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(DSTBLCONTROLDEF);
				}
				DataRow dsRowTBLCONTROLDEF= dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
				HDN_HDU_PK_ID.Value = Conversions.ToString(FnChkDBNull((dsRowTBLCONTROLDEF["HDU_PK_ID"]), "String"));
				HDN_URL.Value = Conversions.ToString(FnChkDBNull((dsRowTBLCONTROLDEF["URL"]), "String"));
				HdnDynTlBrChange.Value = Conversions.ToString(FnChkDBNull((dsRowTBLCONTROLDEF["DynTlBrChange"]), "String"));
				dsRowTBLCONTROLDEF = null;

				//for task
				DataRow DSTASK;
				if ((dsFlds.Tables["TBLOMTASK"].Rows.Count < 1)) {
					DSTASK  = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(DSTASK);
				}
				// Task group values are read after the row exists so the lookup does not fail on
				// an empty table.
				FnGetOMTaskGroup(dsFlds);
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnRetriveFromDs "

		#region " FnClearParentFrmCtls "
		public object FnClearParentFrmCtls()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnClearParentFrmCtls
				//Function Purpose  :   TO CLEAR THE PARENT FORM NON-KEY CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnClearParentFrmCtls "

		#region " FnClearCtls "
		public object FnClearCtls()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnClearCtls
				//Function Purpose  :   TO CLEAR THE FORM NON-KEY CONTROLS 
				//Pattern-07 Desc	:	table name is converted to variables

				CBOPurpose.ClearSelection();
				((TextBox) TTNLowerLmtYrs).Text = "";
				((TextBox) TTNUpperLmtYrs).Text = "";
				((TextBox) TTNLowerLmtMns).Text = "";
				((TextBox) TTNUpperLmtMns).Text = "";
				((TextBox) TTNLowerLmtDays).Text = "";
				((TextBox) TTNUpperLmtDays).Text = "";
				// Decoding an empty string keeps the cleared description in the same form as a
				// loaded one.
				MULDescription.Text = objEncoder.Decode("");
				((TextBox) TTNSeqNo).Text = "";
				// The hidden control values are cleared with the non-key fields; the key ID is
				// cleared only by FnClearKeyCtls.
				HDN_HDU_PK_ID.Value = "";
				HDN_URL.Value = "";
				HdnDynTlBrChange.Value = "";
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnClearCtls "

		#region " FnClearParentFrmKeyCtls "
		public object FnClearParentFrmKeyCtls()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnClearParentFrmKeyCtls
				//Function Purpose  :   TO CLEAR THE PARENT FORM KEY CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnClearParentFrmKeyCtls "

		#region " FnClearKeyCtls "
		public object FnClearKeyCtls()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnClearKeyCtls
				//Function Purpose  :   TO CLEAR THE FORM KEY CONTROLS 
				//Pattern-07 Desc   :   table name is converted to variables

				((TextBox) TXTTimeBktID).Text = "";
			}
			catch(Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnClearKeyCtls "

		#region " FnFocusToFirstCtl "
		public object FnFocusToFirstCtl()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnFocusToFirstCtl
				//Function Purpose  :   TO FOCUS TO FIRST CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

				if ((IsChildPage)) {
					//(0708) for focus to first ctl, diable of first ctl is checked becos u cant focus to disabled ctls 
					if (CBOPurpose.Enabled)
					{
						SetFocus("CBOPurpose");
					}
				} else {
					if ((CBOPurpose.Enabled)) {
						SetFocus("CBOPurpose");
					}
				}

			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnFocusToFirstCtl "

		#region " FnEnableParentFrmCtls "
		public object FnEnableParentFrmCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableParentFrmCtls
				//Function Purpose  :   TO ENABLE THE PARENT FORM NON-KEY CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableParentFrmCtls "

		#region " FnEnableCtls "
		public object FnEnableCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableCtls
				//Function Purpose  :   TO ENABLE THE FORM NON-KEY CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

				CBOPurpose.Enabled = Enabled;
				((WebControl) TTNLowerLmtYrs).Enabled = Enabled;
				((WebControl) TTNUpperLmtYrs).Enabled = Enabled;
				((WebControl) TTNLowerLmtMns).Enabled = Enabled;
				((WebControl) TTNUpperLmtMns).Enabled = Enabled;
				((WebControl) TTNLowerLmtDays).Enabled = Enabled;
				((WebControl) TTNUpperLmtDays).Enabled = Enabled;
				MULDescription.Enabled = Enabled;
				((WebControl) TTNSeqNo).Enabled = Enabled;
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableCtls "

		#region " FnEnableParentFrmBtnCtls"
		public object FnEnableParentFrmBtnCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableParentFrmBtnCtls
				//Function Purpose  :   TO ENABLE THE PARENT FORM BUTTON CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableParentFrmBtnCtls"

		#region " FnEnableBtnCtls"
		public object FnEnableBtnCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableBtnCtls
				//Function Purpose  :   TO ENABLE THE FORM BUTTON CONTROLS
				//Pattern-07 Desc   :   table name is converted to variables
			}
			catch(Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableBtnCtls"

		#region " FnEnableParentFrmKeyCtls "
		public object FnEnableParentFrmKeyCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableParentFrmKeyCtls
				//Function Purpose  :   TO ENABLE THE PARENT FORM KEY CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableParentFrmKeyCtls "

		#region " FnEnableKeyCtls "
		public object FnEnableKeyCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableKeyCtls
				//Function Purpose  :   TO ENABLE THE FORM KEY CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

				((WebControl) TXTTimeBktID).Enabled = Enabled;
			}
			catch(Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableKeyCtls "

		#region " FnEnableParentFrmSubKeyCtls "
		public object FnEnableParentFrmSubKeyCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableParentFrmSubKeyCtls
				//Function Purpose  :   TO ENABLE THE PARENT FORM SUBFORM KEY CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableParentFrmSubKeyCtls "

		#region " FnEnableSubKeyCtls "
		public object FnEnableSubKeyCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableSubKeyCtls
				//Function Purpose  :   TO ENABLE THE FORM SUBFORM KEY CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

				TTFTXTTimeBktID.Disabled = !Enabled;
				// Removing the class first keeps the attribute from being set twice.
				TTFTXTTimeBktID.Attributes.Remove("Class");
				if ((Enabled)) {
					TTFTXTTimeBktID.Attributes.Add("Class", "find");
				} else {
					TTFTXTTimeBktID.Attributes.Add("Class", "finddisabled");
				}
			}
			catch(Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableSubKeyCtls "

		#region " FnEnableParentFrmSubCtls "
		public object FnEnableParentFrmSubCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableParentFrmSubCtls
				//Function Purpose  :   TO ENABLE THE PARENT FORM SUBFORM CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableParentFrmSubCtls "

		#region " FnEnableSubCtls "
		public object FnEnableSubCtls(bool Enabled)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnEnableSubCtls
				//Function Purpose  :   TO ENABLE THE FORM SUBFORM CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

			}
			catch(Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnEnableSubCtls "

		#region " FnGetOrSetAddDet "
		public object FnGetOrSetAddDet(string CtlName, string TableName, bool SetXml)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnGetOrSetAddDet
				//Function Purpose  :   TO GET OR SET THE ADDITIONAL DETAILS USED FOR XML VALIDATIONS
				//Pattern-07 Desc	:	table name is converted to variables

				if ((SetXml)) {
					// Reads row 0 only and throws if the table or row is missing; with SetXml
					// false nothing happens.
					Hdnxml.Value = Conversions.ToString(dsFlds.Tables[TableName].Rows[0][CtlName]);
				}
			}
			catch(Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnGetOrSetAddDet "

		#region " FnClearDataset "
		public object FnClearDataset()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnClearDataset
				//Function Purpose  :   TO CLEAR THE DATASET VALUES
				//Pattern-07 Desc   :   table name is converted to variables

				//Clear DS
				//For Add

				DataRow DSADD;
				if ((dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Count < 1)) {
					DSADD  = dsFlds.Tables["PELROBEX_tTimeBktEnt"].NewRow();
					dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows.Add(DSADD);
				}
				DataRow dsRow= dsFlds.Tables["PELROBEX_tTimeBktEnt"].Rows[0];
				dsRow["TimeBktID"] = "";
				dsRow["Purpose"] = "";
				// Numeric limits reset to zero, not DBNull, so reloading shows 0 in the numeric
				// boxes.
				dsRow["LowerLmtYrs"] = 0;
				dsRow["UpperLmtYrs"] = 0;
				dsRow["LowerLmtMns"] = 0;
				dsRow["UpperLmtMns"] = 0;
				dsRow["LowerLmtDays"] = 0;
				dsRow["UpperLmtDays"] = 0;
				dsRow["Description"] = "";
				dsRow["SeqNo"] = 0;
				dsRow = null;

				DataRow DSTBLCONTROL;
				if ((dsFlds.Tables["TBLCONTROL"].Rows.Count < 1)) {
					DSTBLCONTROL  = dsFlds.Tables["TBLCONTROL"].NewRow();
					dsFlds.Tables["TBLCONTROL"].Rows.Add(DSTBLCONTROL);
				}

				DataRow dsRowTBLCONTROL= dsFlds.Tables["TBLCONTROL"].Rows[0];
				dsRowTBLCONTROL["OprBrID"] = "";
				dsRowTBLCONTROL = null;

				//'User defined Control names and variables mapping

				DataRow DSTBLCONTROLDEF;
				if ((dsFlds.Tables["TBLCONTROLDEF"].Rows.Count < 1)) {
					DSTBLCONTROLDEF  = dsFlds.Tables["TBLCONTROLDEF"].NewRow();
					dsFlds.Tables["TBLCONTROLDEF"].Rows.Add(DSTBLCONTROLDEF);
				}

				DataRow dsRowTBLCONTROLDEF= dsFlds.Tables["TBLCONTROLDEF"].Rows[0];
				dsRowTBLCONTROLDEF["HDU_PK_ID"] = "";
				dsRowTBLCONTROLDEF["URL"] = "";
				dsRowTBLCONTROLDEF["DynTlBrChange"] = "";
				dsRowTBLCONTROLDEF = null;

				//for task
				DataRow DSTASK;
				if ((dsFlds.Tables["TBLOMTASK"].Rows.Count < 1)) {
					DSTASK  = dsFlds.Tables["TBLOMTASK"].NewRow();
					dsFlds.Tables["TBLOMTASK"].Rows.Add(DSTASK);
				}
				ProcClearOMTaskDS(ref dsFlds);
			}
			catch(Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnClearDataset "

		#region " FnShowNonKeyFlds "
		public object FnShowNonKeyFlds(bool ShwNonKeyflds, bool IsSetFocus = true)
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnShowNonKeyFlds
				//Function Purpose  :   ENABLE THE NON-KEY OR KEY CONTROLS AND FOCUS THE FIRST ONE
				//Pattern-07 Desc	:	table name is converted to variables

				if ((IsChildPage)) {
					FnEnableParentFrmCtls(false);
					FnEnableParentFrmSubCtls(false);
					FnEnableParentFrmKeyCtls(false);
					FnEnableParentFrmSubKeyCtls(false);
				} else {
					FnEnableParentFrmCtls(ShwNonKeyflds);
					FnEnableParentFrmSubCtls(ShwNonKeyflds);
					FnEnableParentFrmKeyCtls(!ShwNonKeyflds);
					FnEnableParentFrmSubKeyCtls(!ShwNonKeyflds);
				}
				// Non-key and key controls are always set opposite: editing the details locks the
				// ID and its finder, and the reverse.
				FnEnableCtls(ShwNonKeyflds);
				FnEnableSubCtls(ShwNonKeyflds);
				FnEnableKeyCtls(!ShwNonKeyflds);
				FnEnableSubKeyCtls(!ShwNonKeyflds);
				//(0708) if set focus is True then it should reach this func (i.e. fn(false)should not focus
				if ((IsSetFocus)) {
					if ((ShwNonKeyflds)) {
						FnFocusToFirstCtl();
					} else {
						FnFocusToFirstKCtl();
					}
				}
			}
			catch(Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnShowNonKeyFlds "

		#region " FnFocusToFirstKCtl "
		public object FnFocusToFirstKCtl()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			object functionReturnValue = null;
			try
			{
				//Function Name     :   FnFocusToFirstKCtl
				//Function Purpose  :   TO FOCUS TO FIRST KEY CONTROLS
				//Pattern-07 Desc	:	table name is converted to variables

				if ((IsChildPage)) {
					//(0708) for focus to first ctl, diable of first ctl is checked becos u cant focus to disabled ctls 
					if (((WebControl) TXTTimeBktID).Enabled)
					{
						SetFocus("TXTTimeBktID");
					}
				} else {
					if ((((WebControl) TXTTimeBktID).Enabled)) {
						SetFocus("TXTTimeBktID");
					}
				}
			}
			catch(Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnFocusToFirstKCtl "
		#endregion " Dataset Writing "
		//-------------
		#region " Pattern Specific "

		#region " FnExecuteValues "
		public object FnExecuteValues()
		{
			object functionReturnValue = null;
			try
			{
				//Pattern-07 Desc	:	table name is converted to variables
				FnAssignToDataset();
				// The timestamp is the date in the configured format, two spaces, then the time of
				// day, e.g. the date followed by "  14:05:09.1234567".
				FnChangeColValues("evDateTime", (Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay.ToString()));
				string[] objReturn = null;
				// The service returns a pair: element 0 is the result handed back to the caller,
				// element 1 is the XML that reloads the entity variables and the dataset.
				objReturn = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
				// The dataset is replaced from the returned XML before tasks run, so FnExecuteTask
				// reads the task name the service just set.
				objXmlMsg.FuncGetXMLString(objReturn[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				functionReturnValue = objReturn[0];
				FnExecuteTask();
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnExecuteValues "

		#region " FnPrintValues "
		public object FnPrintValues()
		{
			object functionReturnValue = null;
			try
			{
				//Pattern-07 Desc	:	table name is converted to variables
				FnAssignToDataset();
				FnChangeColValues("evDateTime", (Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay));
				string[] objReturn = null;
				objReturn = objOMan.FnSetToDB(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
				objXmlMsg.FuncGetXMLString(objReturn[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				functionReturnValue = objReturn[0];
				FnExecuteTask();
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnPrintValues"

		#region " FnUIEventRtnFuncs "
		public string FnUIEventRtnFuncs(string CtlName, string EventName)
		{
			string functionReturnValue = null;
			try
			{

				// The form is copied into the dataset first so the UI event handler on the service
				// sees the values the user typed.
				FnAssignToDataset();
				FnChangeColValues("evDateTime", (Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay));
				string[] objReturn = null;
				objReturn = objOMan.FnCallFrmUIEvent(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), CtlName, EventName, blnAllowOverride);
				objXmlMsg.FuncGetXMLString(objReturn[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				functionReturnValue = objReturn[0];
				FnExecuteTask();
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnUIEventRtnFuncs "

		#region " FnPageInitFuncs "
		public string FnPageInitFuncs()
		{
			// Version  			: TTHR0102
			// Pattern-07			: Modal Dialog

			string functionReturnValue = null;
			try
			{
				// Page init sends the dataset as it stands; the controls are not read first.
				FnChangeColValues("evDateTime", (Strings.Format(DateAndTime.Now.Date, THEMEPROCBS.Global_asax.DateFormat) + "  " + DateAndTime.Now.TimeOfDay));
				string[] objReturn = null;
				objReturn = objOMan.FnInitPage(objXmlMsg.FuncSetXMLString(ColnEntVar, dsFlds, StrErrMsg), blnAllowOverride);
				objXmlMsg.FuncGetXMLString(objReturn[1], ref ColnEntVar, ref dsFlds, ref StrRtnErrMsg, StrDetXmlSchema);
				functionReturnValue = objReturn[0];
				FnExecuteTask();
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnPageInitFuncs "
		//-------------
		#region " FnSplitTaskGrp "
		private string FnSplitTaskGrp(string Value, string FnName)
		{
			string functionReturnValue = null;
			try
			{
				//Pattern-07 Desc	:	table name is converted to variables

				string[] objStr = null;
				// Splitting "A|B" gives two entries; an empty string still gives one empty entry,
				// so one empty task name is passed along.
				objStr = Strings.Split(Value, "|", -1, Microsoft.VisualBasic.CompareMethod.Binary);
				int tmpJ = 0;
				string strExecStr = null;
				for (tmpJ = 0; tmpJ <= (objStr.Length - 1); tmpJ++)
				{
					// With a function name, for "A|B" and "FnExecuteTasks" the result is
					// FnExecuteTasks('A');FnExecuteTasks('B'); and no server task runs.
					if ((Operators.CompareString(FnName, "", false) != 0)) {
						// Task names are placed inside single quotes unescaped, so a name holding
						// a quote breaks the generated script.
						strExecStr =  strExecStr +  FnName + "('" +  objStr[tmpJ] + "');";
					} else {
						FnExeCuteServerTasks(objStr[tmpJ]);// execute server task.
					}
				}
				// Stays null when a function name is empty, since only the script branch appends
				// text.
				functionReturnValue = strExecStr;
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnSplitTaskGrp "

		#region " FnExecuteTask "
		public string FnExecuteTask(bool IsFromPB = false)
		{
			string functionReturnValue = null;
			try
			{
				this.ViewState["ScrTaskName"] = FnRtnColValue("evTaskName");
				// Only a non-empty task name from the service triggers work; an empty value skips
				// the script and the server-side pass.
				if (Operators.ConditionalCompareObjectNotEqual(ViewState["ScrTaskName"], "", false)) {
					// The same pipe-separated task list is used twice: once to build a client
					// script of FnExecuteTasks('name'); calls, once to run each task on the
					// server.
					string strscript = "<SCRIPT language='javascript'>" + FnSplitTaskGrp(Convert.ToString(ViewState["ScrTaskName"]), "FnExecuteTasks") + "</SCRIPT>";
					// Separate script keys keep a postback-driven call from replacing the script
					// registered under "ExecuteTask" in the same request, since a key is
					// registered only once per page.
					if ((!IsFromPB)) {
						
                        RegisterStartupScript("ExecuteTask", strscript);
					} else {
						
                        RegisterStartupScript("DefaultExecuteTask", strscript);
					}
					// An empty function name makes FnSplitTaskGrp run each task on the server
					// instead of building script text.
					FnSplitTaskGrp(Convert.ToString(ViewState["ScrTaskName"]), "");
					AsgnEntColintoStorage();
				}
			}
			catch (Exception)
			{
				throw;
			}
			return functionReturnValue;
		}
		#endregion " FnExecuteTask "

		#region " FnXMLforCaption "
		/// <summary>
		/// Maps page control names to display captions; OprBrID has an empty caption.
		/// </summary>
		public string FnXMLforCaption()
		{
			try
			{
				//Pattern-07 Desc	:	table name is converted to variables

				return "<DETAIL>  <Table>    <PageCtlName>Description</PageCtlName>    <PageCtlCaption>Description</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>Durations</PageCtlName>    <PageCtlCaption>Durations</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>LowerLmtDays</PageCtlName>    <PageCtlCaption>Lower Limit Days</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>LowerLmtMns</PageCtlName>    <PageCtlCaption>Lower Limit Months</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>LowerLmtYrs</PageCtlName>    <PageCtlCaption>Lower Limit Years</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>OprBrID</PageCtlName>    <PageCtlCaption />  </Table>  " +
					"<Table>    <PageCtlName>PGCaption</PageCtlName>    <PageCtlCaption>Time Bucket Entity</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>Purpose</PageCtlName>    <PageCtlCaption>Purpose</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>SeqNo</PageCtlName>    <PageCtlCaption>Sequence Number</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>SequenceOrder</PageCtlName>    <PageCtlCaption>SequenceOrder</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>TimeBktID</PageCtlName>    <PageCtlCaption>Time Bucket ID</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>UpperLmtDays</PageCtlName>    <PageCtlCaption>Upper Limit Days</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>UpperLmtMns</PageCtlName>    <PageCtlCaption>Upper Limit Months</PageCtlCaption>  </Table>  " +
					"<Table>    <PageCtlName>UpperLmtYrs</PageCtlName>    <PageCtlCaption>Upper Limit Years</PageCtlCaption>  </Table></DETAIL>";
			}
			catch (Exception)
			{
				throw;
			}
		}
		#endregion " FnXMLforCaption "
		//-------------
		#region " FnExeCuteServerTasks "
		private object FnExeCuteServerTasks(string TaskName)
		{
			object functionReturnValue = null;
			return functionReturnValue;
		}
		#endregion " FnExeCuteServerTasks "

		#endregion " Pattern Specific "
	}
}
