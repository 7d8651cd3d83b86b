/*
 * Decides which belnenor-related columns of dataGrid1 the sale order screen shows, and how its
 * quantity columns behave. InitSpread_Belnenor reads three pieces of state: the global
 * GVar.ConfigDB.AddonBelnenor flag, and the form's m_bizMode and m_iBelnenorType. From them it
 * either hides the whole belnenor column set, or keeps that set and trims it by work type. The
 * method changes only column settings and touches no row data. It reads m_bizMode and
 * m_iBelnenorType once, so both must hold their final values before it runs.
 */
using BCrypt.Net;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using WpfAnimatedGif;

namespace J3Main
{
    public partial class SaleOrderSaveUC : MdiChildCommon
    {
        /// <summary>
        /// Layout is decided in one pass from the current state. For example, with the addon on, a
        /// mode other than BUY and m_iBelnenorType of 1, the hide flag stays false. The else branch
        /// then makes the quantity columns read-only, and the type-1 block hides fourteen more
        /// columns. Nothing here sets Visible to true, so calling it a second time cannot bring
        /// back a column it already hid.
        /// </summary>
        private void InitSpread_Belnenor()
        {
            // Despite its name, a true value means the belnenor columns are hidden, not shown. It
            // starts false, so the columns stay in the grid unless one of the checks below sets
            // it.
            bool bShowBelnenor = false;
            // With the addon switched off, the columns are hidden whatever the business mode or
            // work type. The two checks in the else branch are reached only when the addon is on.
            if (!GVar.ConfigDB.AddonBelnenor)
            {
                bShowBelnenor = true;
            }
            else
            {
                // These two checks are independent, not else-if. Either the purchase mode or a work
                // type of 0 is enough to hide the columns.
                if (m_bizMode == BizMode.BUY)
                {
                    bShowBelnenor = true;
                }
                if (m_iBelnenorType == 0)
                {
                    bShowBelnenor = true;
                }
            }
            // The two branches do different jobs. The hide branch leaves box_qty, bowl_qty,
            // pce_qty and qty untouched and applies no number formats. The else branch never hides
            // the sitename, belnenor_paint_text, belnenor_width, belnenor_height, belnenor_key_p
            // or side quantity columns.
            if (bShowBelnenor)
            {
                // Each column gets both settings. Clearing Visible alone would still let the user
                // turn the column back on from the column chooser, so ShowInColumnChooser is
                // cleared as well.
                dataGrid1.Columns.GetColumnByFieldName("belnenor_front").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_front").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("belnenor_back").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_back").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("belnenor_thickness").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_thickness").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("belnenor_width").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_width").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("belnenor_height").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_height").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("belnenor_left_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_left_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("belnenor_right_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_right_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("belnenor_both_qty").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_both_qty").ShowInColumnChooser = false;

                dataGrid1.Columns.GetColumnByFieldName("belnenor_door_norm").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_door_norm").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_hingebar").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_hingebar").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_habu").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_habu").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_gap").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_gap").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_p").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_p").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_key_k").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_key_k").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_key_p").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_key_p").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_anka_k").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_anka_k").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_f").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_f").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_cover").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_cover").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_paint").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_paint").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_lacquer").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_lacquer").ShowInColumnChooser = false;
                
                // The site name and address columns are grouped with the belnenor set here, so
                // this branch hides them along with it.
                dataGrid1.Columns.GetColumnByFieldName("sitename").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("sitename").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_paint_text").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_paint_text").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("siteaddr").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("siteaddr").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_baegob").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_baegob").ShowInColumnChooser = false;
                
                dataGrid1.Columns.GetColumnByFieldName("belnenor_condens").Visible = false;
                dataGrid1.Columns.GetColumnByFieldName("belnenor_condens").ShowInColumnChooser = false;
            }
            else
            {
                //상자
                dataGrid1.Columns.GetColumnByFieldName("box_qty").ReadOnly = true;
                // These four quantity columns become read-only and take on whatever cell style
                // packqty has at this moment, so packqty's style must already be set up before
                // this method runs.
                dataGrid1.Columns.GetColumnByFieldName("box_qty").CellStyle = dataGrid1.Columns.GetColumnByFieldName("packqty").CellStyle;
                //보울
                dataGrid1.Columns.GetColumnByFieldName("bowl_qty").ReadOnly = true;
                dataGrid1.Columns.GetColumnByFieldName("bowl_qty").CellStyle = dataGrid1.Columns.GetColumnByFieldName("packqty").CellStyle;
                //개
                dataGrid1.Columns.GetColumnByFieldName("pce_qty").ReadOnly = true;
                dataGrid1.Columns.GetColumnByFieldName("pce_qty").CellStyle = dataGrid1.Columns.GetColumnByFieldName("packqty").CellStyle;
                //합계수량(확정수량)
                dataGrid1.Columns.GetColumnByFieldName("qty").ReadOnly = true;
                dataGrid1.Columns.GetColumnByFieldName("qty").CellStyle = dataGrid1.Columns.GetColumnByFieldName("packqty").CellStyle;
                
                // Thickness, width and height get zero decimal places, so they display as whole
                // numbers. The three side quantities instead follow the configured quantity
                // precision, OptQtyDecNum.
                dataGrid1.SetColumnTypeNumber("belnenor_thickness", 0);
                dataGrid1.SetColumnTypeNumber("belnenor_width", 0);
                dataGrid1.SetColumnTypeNumber("belnenor_height", 0);
                dataGrid1.SetColumnTypeNumber("belnenor_left_qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.SetColumnTypeNumber("belnenor_right_qty", GVar.ConfigDB.OptQtyDecNum);
                dataGrid1.SetColumnTypeNumber("belnenor_both_qty", GVar.ConfigDB.OptQtyDecNum);

                // Types 1 and 2 trim different subsets. Type 1 keeps front, back, width, height,
                // the three side quantities, door_norm, key_p, sitename and belnenor_paint_text,
                // and hides the rest. Type 2 hides only front, back and door_norm. Any other
                // nonzero type value fails both tests and hides nothing further.
                if (m_iBelnenorType == 1)
                {
                    //좌우연마
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_thickness").Visible = false;
                    // Thickness is hidden for type 1 even though the lines above just gave it a
                    // zero-decimal format, so that format only takes effect for other type values.
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_thickness").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_hingebar").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_hingebar").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_habu").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_habu").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_gap").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_gap").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_p").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_p").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_key_k").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_key_k").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_anka_k").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_anka_k").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_f").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_pin_f").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_cover").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_cover").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_paint").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_paint").ShowInColumnChooser = false;

                    dataGrid1.Columns.GetColumnByFieldName("belnenor_lacquer").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_lacquer").ShowInColumnChooser = false;
                    
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_baegob").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_baegob").ShowInColumnChooser = false;
                    
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_condens").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_condens").ShowInColumnChooser = false;

                    // Type 1 hides the site address but leaves the site name column in the grid.
                    dataGrid1.Columns.GetColumnByFieldName("siteaddr").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("siteaddr").ShowInColumnChooser = false;
                }
                else if (m_iBelnenorType == 2)
                {
                    //현장가공
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_front").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_front").ShowInColumnChooser = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_back").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_back").ShowInColumnChooser = false;
                    // door_norm is one of the columns type 1 keeps, while type 2 removes it
                    // together with the front and back columns.
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_door_norm").Visible = false;
                    dataGrid1.Columns.GetColumnByFieldName("belnenor_door_norm").ShowInColumnChooser = false;
                }
            }
        }
    }
}
