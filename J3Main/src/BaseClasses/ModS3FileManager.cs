/*
 * Stores, fetches and removes image files in an Amazon S3 bucket through one static AmazonS3Client
 * built in the static constructor. The public methods turn a code and an image type number into an
 * object key under a fixed root folder and pass it to private helpers. Before each request, those
 * helpers set the process-wide ServicePointManager.SecurityProtocol. Upload and download failures
 * are written to the console and rethrown, while delete failures are only written to the console.
 */
using Amazon.S3.Transfer;
using System;
using System.IO;
using System.Net;
using Amazon.S3;
using Amazon;
using Amazon.Runtime;
using Amazon.S3.Model;

namespace J3Main.BaseClasses
{
    public static class ModS3FileManager
    {
        private static readonly AmazonS3Client _s3Client;

        private static string m_sRootPath = "image";
        private static string m_sBucketName = "daltetro-s3";

        static ModS3FileManager()
        {
            var accessKey = "YOUR_ACCESS_KEY"; // Replace with your access key
            var secretKey = "YOUR_SECRET_KEY"; // Replace with your secret key

            // Created once per process; every operation below shares this client and its region.
            _s3Client = new AmazonS3Client(accessKey, secretKey, RegionEndpoint.APNortheast2);
        }

        public static void Upload(string sFilePath, string sCode, int iType)
        {
            //sCode  고유값 order, customer, product
            //iType : 객체의 이미지 타입값
            string sS3BuketFilePath = m_sRootPath + @"/"+ sCode +"/" + iType.ToString().PadLeft(2, '0');

            // A missing local file is skipped here without any error reaching the caller.
            if (File.Exists(sFilePath))
            {
                UploadFile(sFilePath,m_sBucketName,sS3BuketFilePath);
            }            
        }

        public static void FileDelete(string sFileName, string sCode, int iType)
        {
            //sCode  고유값 order, customer, product
            //iType : 객체의 이미지 타입값
            string sS3BuketFilePath = m_sRootPath + @"/" + sCode + @"/" + iType.ToString().PadLeft(2, '0');
            DeleteFile(m_sBucketName, sS3BuketFilePath);
        }

        public static void FileDownload(string localFilePath, string sCode, int iType)
        {
            //sCode  고유값 order, customer, product
            //iType : 객체의 이미지 타입값
            string sS3BuketFilePath = m_sRootPath + @"/" + sCode + @"/" + iType.ToString().PadLeft(2, '0');
            DownloadFile(m_sBucketName, sS3BuketFilePath, localFilePath);
        }



        //File Upload 
        private static void UploadFile(string filePath, string bucketName, string s3KeyName)
        {
            if (!File.Exists(filePath))
            {
                Console.WriteLine("파일을 찾을 수 없습니다.");
                return;
            }

            // This assignment changes the protocol setting for every connection the process makes
            // afterwards, not only for S3 requests.
            ServicePointManager.SecurityProtocol  = (SecurityProtocolType)0xc00 | (SecurityProtocolType)0x3000;

            // A TransferUtility is built over the shared client; its Upload call blocks until the
            // transfer ends.
            var fileTransferUtility = new TransferUtility(_s3Client);

            try
            {
                fileTransferUtility.Upload(filePath, bucketName, s3KeyName);
                Console.WriteLine("파일이 성공적으로 업로드되었습니다.");
            }
            catch (AmazonS3Exception e)
            {
                Console.WriteLine("S3 오류: " + e.Message);
                throw;
            }
            catch (Exception e)
            {
                Console.WriteLine("오류: " + e.Message);
                throw;
            }
        }

        private static void DownloadFile(string bucketName, string s3KeyName, string localFilePath)
        {
            try
            {
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)0xc00 | (SecurityProtocolType)0x3000;
                
                var getObjectResponse = new GetObjectRequest
                {
                    BucketName = bucketName,
                    Key = s3KeyName
                };

                // GetObject runs before File.Create, so a failed request leaves no local file. A
                // failure during CopyTo leaves a partly written file, and any existing file at the
                // path is overwritten.
                using (var response = _s3Client.GetObject(getObjectResponse))
                using (var responseStream = response.ResponseStream)
                using (var fileStream = File.Create(localFilePath))
                {
                    responseStream.CopyTo(fileStream);
                }

                Console.WriteLine("파일이 성공적으로 다운로드되었습니다.");
            }
            catch (AmazonS3Exception e)
            {
                Console.WriteLine("S3 오류: " + e.Message);
                throw;
            }
            catch (Exception e)
            {
                Console.WriteLine("오류: " + e.Message);
                throw;
            }
        }

        // File Delete
        private static void DeleteFile(string bucketName, string s3KeyName)
        {
            try
            {
                ServicePointManager.SecurityProtocol = (SecurityProtocolType)0xc00 | (SecurityProtocolType)0x3000;

                var deleteObjectRequest = new DeleteObjectRequest
                {
                    BucketName = bucketName,
                    Key = s3KeyName
                };

                // Exceptions are caught below and not rethrown, so callers of FileDelete cannot
                // tell whether the object was removed.
                _s3Client.DeleteObject(deleteObjectRequest);
                Console.WriteLine("파일이 성공적으로 삭제되었습니다.");
            }
            catch (AmazonS3Exception e)
            {
                Console.WriteLine("S3 오류: " + e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("오류: " + e.Message);
            }
        } 
    }
}
