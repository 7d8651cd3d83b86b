/*
 * Declares, inside the partial UserControl class, a nested enum with three mode values: publish,
 * cancel and setup.
 */
using MjWpfControls;
using MjLib;
using MjWpfForms;

namespace J3Main
{
    #region# UserControl ----------------------------------------------------------------------------

    /// <summary>
    /// SaleTaxBatchManageUC.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class SaleTaxBatchManageUC : MdiChildCommon
    {
        #region# 변수

        /// <summary>
        /// No value is assigned explicitly, so the underlying integers are 0, 1 and 2 in
        /// declaration order.
        /// </summary>
        public enum PublishMode
        {
            PUBLISH,
            CANCEL,
            SETUP
        }

        #endregion
    }
    #endregion
}
