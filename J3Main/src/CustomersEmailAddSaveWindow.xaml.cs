/*
 * 매도처>일반, 경리 등록 Email등록창
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using MjLib;
using MjWpfForms;
using J3Main.Modules;
using J3Main.UserControls;

namespace J3Main
{
    /// <summary>
    /// CustomersEmailAddSaveWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class CustomersEmailAddSaveWindow : Window
    {
        private IConfigManager m_cfgForm;
        /// <summary>
        /// The owning customer form, whose addEmail1 or addEmail2 set is read in InitControls and
        /// overwritten in Window_Closing.
        /// </summary>
        private CustomersSaveWindow parent;
        /// <summary>
        /// These base-address checkboxes pair by index with m_emailControls, so index i belongs to
        /// address number i+1.
        /// </summary>
        CheckBox[] m_BaseChk;
        private int i_EmailType;
        private EmailControl[] m_emailControls;
        /// <summary>
        /// Holds the 1-based number of the checked base address, or 0 for none; for example,
        /// chkSel3 checked gives 3, which maps back to m_BaseChk[2].
        /// </summary>
        private int i_CheckBase;

        public CustomersEmailAddSaveWindow(CustomersSaveWindow _parent, int _type)
        {
            InitializeComponent();

            parent = _parent;
            // A type of 1 selects the parent's addEmail1 set, and any other value selects
            // addEmail2.
            i_EmailType = _type;
            m_BaseChk = new CheckBox[] { chkSel1, chkSel2, chkSel3, chkSel4 };
            m_emailControls = new EmailControl[] { AddEmail1, AddEmail2, AddEmail3, AddEmail4 };
            i_CheckBase = 0;
        }

        #region Event Handler Procedure
        // 폼로드
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_cfgForm = GMod.GetUserConfig(this.GetType().Name, 1);

            if (!InitControls())
            {
                Close();
                return;
            }
        }

        private bool InitControls()
        {
            // Local tab navigation makes tabbing inside each email control follow that control's
            // own TabIndex order.
            AddEmail1.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);
            AddEmail2.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);
            AddEmail3.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);
            AddEmail4.SetValue(KeyboardNavigation.TabNavigationProperty, KeyboardNavigationMode.Local);

            if (i_EmailType == 1)
            {
                AddEmail1.address = parent.addEmail1.email1;
                AddEmail2.address = parent.addEmail1.email2;
                AddEmail3.address = parent.addEmail1.email3;
                AddEmail4.address = parent.addEmail1.email4;

                // emailBase has to be between 0 and 4: 0 leaves all boxes clear, and a value above
                // 4 would index past the four checkboxes.
                if (parent.addEmail1.emailBase > 0)
                {
                    m_BaseChk[parent.addEmail1.emailBase - 1].IsChecked = true;
                    i_CheckBase = parent.addEmail1.emailBase;
                }

                txtEmailBigo1.Text = parent.addEmail1.bigo1;
                txtEmailBigo2.Text = parent.addEmail1.bigo2;
                txtEmailBigo3.Text = parent.addEmail1.bigo3;
                txtEmailBigo4.Text = parent.addEmail1.bigo4;
            }
            else
            {
                AddEmail1.address = parent.addEmail2.email1;
                AddEmail2.address = parent.addEmail2.email2;
                AddEmail3.address = parent.addEmail2.email3;
                AddEmail4.address = parent.addEmail2.email4;


                if (parent.addEmail2.emailBase > 0)
                {
                    m_BaseChk[parent.addEmail2.emailBase - 1].IsChecked = true;
                    i_CheckBase = parent.addEmail2.emailBase;
                }

                txtEmailBigo1.Text = parent.addEmail2.bigo1;
                txtEmailBigo2.Text = parent.addEmail2.bigo2;
                txtEmailBigo3.Text = parent.addEmail2.bigo3;
                txtEmailBigo4.Text = parent.addEmail2.bigo4;
            }

            return true;
        }

        /// <summary>
        /// Every close writes the four addresses, the four remarks and the base number back to the
        /// chosen parent set, and no path cancels the close. The base number is kept only when
        /// isValidCheckBase passes; otherwise 0 is written.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            //ValidCheck
            if (!isValidCheckBase())
                i_CheckBase = 0;

            if (i_EmailType == 1)
            {
                parent.addEmail1.email1 = AddEmail1.address;
                parent.addEmail1.email2 = AddEmail2.address;
                parent.addEmail1.email3 = AddEmail3.address;
                parent.addEmail1.email4 = AddEmail4.address;
                parent.addEmail1.emailBase = i_CheckBase;

                parent.addEmail1.bigo1 = txtEmailBigo1.Text;
                parent.addEmail1.bigo2 = txtEmailBigo2.Text;
                parent.addEmail1.bigo3 = txtEmailBigo3.Text;
                parent.addEmail1.bigo4 = txtEmailBigo4.Text;
            }
            else
            {
                parent.addEmail2.email1 = AddEmail1.address;
                parent.addEmail2.email2 = AddEmail2.address;
                parent.addEmail2.email3 = AddEmail3.address;
                parent.addEmail2.email4 = AddEmail4.address;
                parent.addEmail2.emailBase = i_CheckBase;

                parent.addEmail2.bigo1 = txtEmailBigo1.Text;
                parent.addEmail2.bigo2 = txtEmailBigo2.Text;
                parent.addEmail2.bigo3 = txtEmailBigo3.Text;
                parent.addEmail2.bigo4 = txtEmailBigo4.Text;
            }
        }

        // 프리뷰키다운
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
        }

        // 폼 랜더링 완료
        private void Window_ContentRendered(object sender, EventArgs e)
        {
        }

        //기본주소
        private void chkSel_Click(object sender, RoutedEventArgs e)
        {
            // Returns without any change when the arguments carry no routed event.
            if (e.RoutedEvent == null) return;

            // Checking one box clears all the others, so at most one base address is marked at a
            // time.
            if ((bool)((CheckBox)sender).IsChecked)
            {
                for (int i = 0; i < m_BaseChk.Length; i++)
                {
                    if (m_BaseChk[i].Name != ((CheckBox)sender).Name)
                    {
                        if ((bool)m_BaseChk[i].IsChecked)
                            m_BaseChk[i].IsChecked = false;
                    }
                }

                // The checkbox Tag is read as its 1-based number, the same numbering InitControls
                // uses when it picks m_BaseChk[emailBase - 1].
                i_CheckBase = Convert.ToInt32(((CheckBox)sender).Tag.ToString());
            }
            else
                i_CheckBase = 0;
        }

        //isValid(기본주소)
        private bool isValidCheckBase()
        {
            // Fails when no box is checked or a checked box's address is empty; for example, box 2
            // checked with AddEmail2 blank gives false, so Window_Closing saves base 0.
            int i_cout = 0;

            // The loop is bounded by m_emailControls but also indexes m_BaseChk, so it relies on
            // both arrays having four entries in the same order.
            for (int i = 0; i < m_emailControls.Length; i++)
            {
                if ((bool)m_BaseChk[i].IsChecked)
                {
                    i_cout++;

                    if (string.IsNullOrEmpty(m_emailControls[i].address))
                        return false;
                }
            }

            if (i_cout == 0)
                return false;

            return true;
        }

        #endregion
    }
}
