// PrefPanelHelper: the preference panels' mark of a setting that differs from its default (shown in
// bold, kept up to date as the user changes it); written from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace J3Main.UserControls.Preferences
{
    static class PrefPanelHelper
    {
        /// <summary>
        /// 체크 상자·라디오 단추: 기본값(_defaultValue)과 다르면 굵게
        /// </summary>
        public static void DisplayDefaultIndicator(ToggleButton _toggle, bool _defaultValue)
        {
            Action show = () => Mark(_toggle, (_toggle.IsChecked == true) != _defaultValue);
            _toggle.Checked += (s, e) => show();
            _toggle.Unchecked += (s, e) => show();
            show();
        }

        /// <summary>
        /// 콤보: 기본 항목 위치(_defaultIndex)와 다르면 굵게
        /// </summary>
        public static void DisplayDefaultIndicator(Selector _combo, int _defaultIndex)
        {
            Action show = () => Mark(_combo, _combo.SelectedIndex != _defaultIndex);
            _combo.SelectionChanged += (s, e) => show();
            show();
        }

        /// <summary>
        /// 콤보: 기본값과 다르면 굵게 (_isText: 글자(Text)로, 아니면 선택 값(SelectedValue)으로 비교)
        /// </summary>
        public static void DisplayDefaultIndicator(ComboBox _combo, string _defaultValue, bool _isText)
        {
            Action show = () => Mark(_combo, (_isText ? _combo.Text : Convert.ToString(_combo.SelectedValue)) != _defaultValue);
            _combo.SelectionChanged += (s, e) => _combo.Dispatcher.BeginInvoke(show);
            show();
        }

        private static void Mark(Control _control, bool _isChanged)
        {
            _control.FontWeight = _isChanged ? FontWeights.Bold : FontWeights.Normal;
        }
    }
}
