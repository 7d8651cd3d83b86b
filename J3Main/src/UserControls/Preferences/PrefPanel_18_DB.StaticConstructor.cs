/*
 * Gives the PrefPanel_18_DB panel class an empty static constructor, which runs once before first
 * use and does nothing.
 */
using System.Windows;
using System.Windows.Controls;
using J3Main.BaseClasses;
using J3Main.DbObject;

namespace J3Main.UserControls.Preferences
{
    /// <summary>
    /// Interaction logic for PrefPanel_18_DB.xaml
    /// </summary>
    public partial class PrefPanel_18_DB : UserControl, IPreferences
    {
        static PrefPanel_18_DB()
        {
        }
    }
}
