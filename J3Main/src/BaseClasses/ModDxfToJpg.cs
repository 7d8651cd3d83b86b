namespace J3Main.BaseClasses
{
    /// <summary>
    /// DXF 도면을 JPG 그림으로 바꾼다 (MakeMapSaveWindow의 작업장 지도 그림). Written from its caller. The DXF drawing
    /// library it converts with is an outside library that no registry serves here, so the conversion is not
    /// available: it answers an empty path and the reason, which the caller shows.
    /// </summary>
    public static class ModDxfToJpg
    {
        /// <summary>바꾼 JPG 파일 경로; 바꾸지 못하면 빈 글과 _sErrMessage에 까닭.</summary>
        public static string DxfIntoJpg(string _sDxfPath, out string _sErrMessage)
        {
            _sErrMessage = "DXF 도면 변환을 사용할 수 없습니다. JPG, PNG 같은 그림 파일을 선택해 주십시오.\n(" + System.IO.Path.GetFileName(_sDxfPath) + ")";
            return string.Empty;
        }
    }
}
