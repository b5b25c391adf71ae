using System;
using System.IO;

namespace TELRIVIA.MLV5
{
    #region LibIo 클래스
    /// <summary>
    /// ML 5.0 Common 입출력 Library 클래스
    /// </summary>
    public sealed class LibIo
    {
        #region 디렉터리 처리
        #region 디렉터리 생성 메서드
        /// <summary>
        /// 디렉터리 생성 메서드
        /// </summary>
        /// <param name="sPath">디렉터리 경로</param>
        /// <returns>true = 성공, false = 실패</returns>
        public static bool CreateDirectory(string sPath)
        { 
            try
            {
                // Directory.CreateDirectory also creates any missing parent folders, and it
                // succeeds when the folder already exists.
                DirectoryInfo dir = Directory.CreateDirectory(sPath);
                return true;
            }
            catch { /* 오류 내용 별도 처리 안 함*/ }
            return false;
        }
        #endregion

        #region 디렉터리 복사 메서드
        /// <summary>
        /// 디렉터리 복사 메서드
        /// </summary>
        /// <param name="sSourcePath">원본 디렉터리 경로</param>
        /// <param name="sDestPath">대상 디렉터리 경로</param>
        /// <param name="sError">오류 내용</param>
        /// <returns>true = 성공, false = 실패</returns>
        /// <remarks>대상 경로에 파일이 존재하는 경우 덮어쓰지 않습니다.</remarks>
        public static bool CopyDirectory(string sSourcePath, string sDestPath, out string sError) 
        {
            // This overload never overwrites files that already exist at the destination.
            return CopyDirectory(sSourcePath, sDestPath, false, out sError);
        }

        /// <summary>
        /// 디렉터리 복사 메서드
        /// </summary>
        /// <param name="sSourcePath">원본 디렉터리 경로</param>
        /// <param name="sDestPath">대상 디렉터리 경로</param>
        /// <param name="bOverwrite">대상 파일이 존재할 경우 덮어쓰기 여부</param>
        /// <param name="sError">오류 내용</param>
        /// <returns>true = 성공, false = 실패</returns>
        public static bool CopyDirectory(string sSourcePath, string sDestPath, bool bOverwrite, out string sError) 
        {
            // Every failure is caught and reported through sError with a false result. Files
            // copied before the failure stay in place.
            try
            {
                // 대상 폴더 생성
                if (Directory.Exists(sDestPath) == false)
                {
                    Directory.CreateDirectory(sDestPath);
                    // A newly created destination takes the source folder's attributes. Existing
                    // destinations keep their own attributes.
                    File.SetAttributes(sDestPath, File.GetAttributes(sSourcePath));
                    // A freshly created folder has no files to protect, so it takes the faster
                    // overwrite path. That choice also passes down to its subfolders.
                    bOverwrite = true;
                }

                if (bOverwrite == true)
                {
                    // 파일 복사
                    foreach (string sFile in Directory.GetFiles(sSourcePath))
                    {
                        string sDestFile = Path.Combine(sDestPath, Path.GetFileName(sFile));
                        // Files are copied flat by name. Subfolders are handled by the recursion
                        // below.
                        File.Copy(sFile, sDestFile, true);
                    }
                }
                else
                {
                    foreach (string sFile in Directory.GetFiles(sSourcePath))
                    {
                        string sDestFile = Path.Combine(sDestPath, Path.GetFileName(sFile));
                        // In the non-overwrite path, existing files are left untouched and only
                        // missing ones are copied.
                        if (File.Exists(sDestFile) == false) 
                            File.Copy(sFile, sDestFile, false);
                    }
                }

                // 하위 폴더 복사
                foreach (string dir in Directory.GetDirectories(sSourcePath))
                {
                    string sDestSubDir = Path.Combine(sDestPath, Path.GetFileName(dir));
                    // Copying stops at the first failing subfolder, and the sError set by that
                    // recursive call is passed out unchanged.
                    if (CopyDirectory(dir, sDestSubDir, bOverwrite, out sError) == false) return false;                    
                }
            }
            catch (Exception ex)
            {
                sError = ex.Message;
                return false;
            }

            // 성공 반환
            sError = "";
            return true;
        }
        #endregion

        #region 디렉터리 삭제 메서드
        /// <summary>
        /// 디렉터리 삭제 메서드
        /// </summary>
        /// <param name="sPath">디렉터리 경로</param>
        /// <returns>true = 성공, false = 실패</returns>
        /// <remarks>디렉터리 하부에 파일이 있어도 강제로 삭제합니다.</remarks>
        public static bool DeleteDirectory(string sPath) 
        {
            // 검증
            if (LibString.IsEmpty(sPath)) return false;

            try
            {
                // The recursive delete removes all files and subfolders. Read-only files or open
                // handles cause an exception, which is reported as false.
                Directory.Delete(sPath, true);
                return true;
            }
            catch { /* 오류 내용 별도 처리 안 함*/ }
            return false;
        }
        #endregion
        #endregion

        #region 파일 처리
        #region 파일 삭제 메서드
        /// <summary>
        /// 파일 삭제 메서드
        /// </summary>
        /// <param name="sPath">파일 경로</param>
        /// <returns>true = 성공, false = 실패</returns>
        public static bool DeleteFile(string sPath) 
        {
            try
            {
                // File.Delete does not throw when the file does not exist, so a missing file still
                // returns true.
                File.Delete(sPath);
                return true;
            }
            catch { /* 오류 내용 별도 처리 안 함*/ }
            return false;
        }
        #endregion
        #endregion        
    }
    #endregion
}
