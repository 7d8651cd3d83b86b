using System;
using System.Data;
using System.IO;
using MjLib;

namespace J3Main.BaseClasses
{
    /// <summary>
    /// Segments (folders) of the attachment files kept on the FTP server, as the tables pass them:
    /// 1 order slips (SaleOrderMstTable.attachment_moto), 2 order notices (OrdNoticeTable.attachment_moto;
    /// OrderNoticeSaveWindow's ATTACHFILE), 3 the Marsa office daily sums (BramezaDailySumTable.addfile).
    /// </summary>
    public enum FtpPositionType
    {
        SALE_ORDER = 1,
        ATTACHFILE = 2,
        MARSA_PARTOFFICE_DAILYSUMM = 3
    }

    /// <summary>
    /// Attachment files of slips and notices, the order app's logo / notice image and the OCR folder,
    /// on the same FTP server as the product and customer images (ModProdImage / ModCustImage: the
    /// licence's image FTP, or the user's own FTP when "MJ_FTP서버사용" is 0). Layout under the remote
    /// root: {RegisterID_Image}_j3_file/{segment folder}/{key}_{file name}; the order app's images in
    /// {RegisterID_Image}_j3_file/notice/, OCR images in {RegisterID_Image}_j3_file/ocr/. The database
    /// row keeps the path of the file the user picked; a downloaded copy is kept in the program folder's
    /// "첨부파일" folder under {segment name}{key}_{file name}, as the screens look for it.
    /// Written from its callers: the first commit has no file of it.
    /// </summary>
    public static class ModFtpFile
    {
        static readonly string LocalFolder = AppDomain.CurrentDomain.BaseDirectory + "\\첨부파일";

        static string m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort, m_sFtpRemot;

        static string Head
        {
            get { return GVar.License.RegisterID_Image + "_j3_file"; }
        }

        /// <summary>
        /// Folder (and downloaded-file prefix) of a segment: "saleorder_buy_", "notice_sale_", "dailysum_"...
        /// The mode keeps buy and sale files apart where a segment has both.
        /// </summary>
        public static string GetSegmentName(int _segment, BizMode _bizMode)
        {
            string name;
            switch ((FtpPositionType)_segment)
            {
                case FtpPositionType.SALE_ORDER: name = "saleorder"; break;
                case FtpPositionType.ATTACHFILE: name = "notice"; break;
                case FtpPositionType.MARSA_PARTOFFICE_DAILYSUMM: name = "dailysum"; break;
                default: name = "segment" + _segment; break;
            }
            if (_bizMode != BizMode.BOTH) name += "_" + _bizMode.ToString().ToLower();
            return name + "_";
        }

        /// <summary>The stored path as a URI (a local path, as the screens open it with Uri.LocalPath).</summary>
        public static string GetImageUri(string _stored)
        {
            if (string.IsNullOrEmpty(_stored)) return string.Empty;
            return new Uri(Path.GetFullPath(_stored)).AbsoluteUri;
        }

        /// <summary>
        /// Uploads the row's attachment (attachment_moto, or addfile for the daily sums) as
        /// {key}_{file name} into the segment's folder. The key is the row's own key (midx / nidx).
        /// </summary>
        public static bool Upload(DataRow _row, bool _bMutilSaveYn, int _segment, BizMode _bizMode)
        {
            string column = _row.Table.Columns.Contains("attachment_moto") ? "attachment_moto" : "addfile";
            if (!_row.Table.Columns.Contains(column)) return false;
            string local = _row[column].ToString();
            if (local == string.Empty || !File.Exists(local)) return false;

            string key = RowKey(_row);
            FtpUtils ftp;
            string folder;
            if (!Connect(SegmentFolder(_segment, _bizMode), out ftp, out folder)) return false;
            return ftp.Upload(folder, local, key + "_" + Path.GetFileName(local), false);
        }

        /// <summary>Deletes the server copy of the stored file of row _key.</summary>
        public static bool FileDelete(string _stored, string _key, int _segment, BizMode _bizMode)
        {
            if (string.IsNullOrEmpty(_stored)) return true;
            FtpUtils ftp;
            string folder;
            if (!Connect(SegmentFolder(_segment, _bizMode), out ftp, out folder)) return false;
            return ftp.DeleteFTP(folder + "/" + Uri.EscapeDataString(_key + "_" + FileName(_stored)));
        }

        /// <summary>
        /// Downloads the server copies of the stored files (empty entries are skipped) into the local
        /// "첨부파일" folder as {segment name}{key}_{file name}.
        /// </summary>
        public static bool Download(string[] _stored, string _key, int _segment, BizMode _bizMode)
        {
            FtpUtils ftp;
            string folder;
            if (!Connect(SegmentFolder(_segment, _bizMode), out ftp, out folder)) return false;
            bool ok = true;
            foreach (string stored in _stored)
            {
                if (string.IsNullOrEmpty(stored)) continue;
                string name = _key + "_" + FileName(stored);
                string local = Path.Combine(LocalFolder, GetSegmentName(_segment, _bizMode) + name);
                ok &= ftp.Download(local, folder + "/" + Uri.EscapeDataString(name));
            }
            return ok;
        }

        /// <summary>Uploads the order app's logo or notice image (same file name) into the notice folder.</summary>
        public static bool Upload_Notice(string _localFile)
        {
            if (string.IsNullOrEmpty(_localFile) || !File.Exists(_localFile)) return false;
            FtpUtils ftp;
            string folder;
            if (!Connect("notice", out ftp, out folder)) return false;
            return ftp.Upload(folder, _localFile, string.Empty, false);
        }

        /// <summary>
        /// Deletes the order app's logo from the notice folder: the file named by the settings
        /// "발주퀵_로고" and "발주퀵_로고_확장자" (nothing when no logo is set).
        /// </summary>
        public static bool FileDelete_Logo()
        {
            string name = GVar.ConfigDB.GetValue("발주퀵_로고", "");
            if (name == string.Empty) return true;
            string ext = GVar.ConfigDB.GetValue("발주퀵_로고_확장자", "");
            FtpUtils ftp;
            string folder;
            if (!Connect("notice", out ftp, out folder)) return false;
            return ftp.DeleteFTP(folder + "/" + Uri.EscapeDataString(ext == string.Empty ? name : name + "." + ext));
        }

        /// <summary>Creates the OCR images folder on the server (the OCR add-on's registration).</summary>
        public static bool InitOCR()
        {
            FtpUtils ftp;
            string folder;
            return Connect("ocr", out ftp, out folder);
        }

        static string SegmentFolder(int _segment, BizMode _bizMode)
        {
            return GetSegmentName(_segment, _bizMode).TrimEnd('_');
        }

        static string RowKey(DataRow _row)
        {
            foreach (string key in new[] { "midx", "nidx", "code" })
                if (_row.Table.Columns.Contains(key)) return _row[key].ToString();
            return string.Empty;
        }

        static string FileName(string _stored)
        {
            return _stored.Substring(_stored.LastIndexOfAny(new[] { '\\', '/' }) + 1);
        }

        /// <summary>
        /// Connects as ModProdImage does and makes sure {root}{head}/{sub} exists; false (with the
        /// image FTP's message) when the server does not answer.
        /// </summary>
        static bool Connect(string _sub, out FtpUtils _ftp, out string _folder)
        {
            if (int.Parse(GVar.ConfigDB.GetValue("MJ_FTP서버사용", "1")) == 1)
            {
                m_sFtpServerIP = GVar.License.ImageFtpServerIP;
                m_sFtpUserID = GVar.License.ImageFtpUserID;
                m_sFtpPassword = GVar.License.ImageFtpPassword;
                m_sFtpPort = GVar.License.ImageFtpPort;
                m_sFtpRemot = GVar.License.ImageFtpRemot + "/";
            }
            else
            {
                m_sFtpServerIP = GVar.ConfigDB.GetValue("사용자FTP_주소", "");
                m_sFtpUserID = GVar.ConfigDB.GetValue("사용자FTP_ID", "");
                m_sFtpPassword = Crypto.DecryptAES128(GVar.ConfigDB.GetValue("사용자FTP_PWD", ""), GVar.CRYPT_KEY);
                m_sFtpPort = GVar.ConfigDB.GetValue("사용자FTP_포트", "");
                m_sFtpRemot = GVar.ConfigDB.GetValue("사용자FTP_Remote", "") + "/";
            }

            _ftp = new FtpUtils(m_sFtpServerIP, m_sFtpUserID, m_sFtpPassword, m_sFtpPort);
            _folder = m_sFtpRemot + Head + "/" + _sub;
            string message = Properties.Resources.Str03720;
            if (!_ftp.GetRequest_NoService(m_sFtpRemot, ref message))
                return false;
            if (!_ftp.CheckFtpDir(m_sFtpRemot, Head)) _ftp.MakeDir(m_sFtpRemot + Head);
            if (!_ftp.CheckFtpDir(m_sFtpRemot + Head, Head + "/" + _sub)) _ftp.MakeDir(_folder);
            return true;
        }
    }
}
