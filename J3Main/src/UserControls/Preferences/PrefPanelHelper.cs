// PrefPanelHelper: the preference panels' mark of a setting that differs from its default (shown in
// bold, kept up to date as the user changes it); written from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MjLib;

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

        /// <summary>
        /// 체크 상자를 설정 키 값으로 채움: 값이 _trueText이면 체크. 읽은 값은 Tag에 두어 IsChanged/SaveCheckBox의 기준으로 삼음
        /// </summary>
        public static void LoadCheckBox(CheckBox _chk, IConfigManager _config, string _key, bool _defaultValue, string _trueText = "True", string _falseText = "False")
        {
            _chk.IsChecked = _config.GetValue(_key, _defaultValue ? _trueText : _falseText) == _trueText;
            _chk.Tag = _chk.IsChecked == true;
            DisplayDefaultIndicator(_chk, _defaultValue);
        }

        /// <summary>
        /// 불러온 뒤 바뀌었는지 (LoadCheckBox로 채운 체크 상자)
        /// </summary>
        public static bool IsChanged(CheckBox _chk)
        {
            return _chk.Tag is bool && (bool)_chk.Tag != (_chk.IsChecked == true);
        }

        /// <summary>
        /// 바뀐 체크 상자만 저장. 저장되면 true (Tag도 새 값으로)
        /// </summary>
        public static bool SaveCheckBox(CheckBox _chk, IConfigManager _config, string _key, string _trueText = "True", string _falseText = "False")
        {
            if (!IsChanged(_chk))
                return false;
            bool value = _chk.IsChecked == true;
            if (!_config.SetValue(_key, value ? _trueText : _falseText))
                return false;
            _chk.Tag = value;
            return true;
        }

        private static void Mark(Control _control, bool _isChanged)
        {
            _control.FontWeight = _isChanged ? FontWeights.Bold : FontWeights.Normal;
        }
    }
}
