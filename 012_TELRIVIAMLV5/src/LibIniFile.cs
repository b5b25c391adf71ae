using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

namespace TELRIVIA.MLV5
{
    #region LibIniFile 클래스
    /// <summary>
    /// 윈도우 INI 파일 처리 유틸리티 Library
    /// </summary>
    public sealed class LibIniFile
    {
        /// <summary>
        /// INI 숫자 형식의 데이터 최대 길이
        /// </summary>
        private const uint MaxNumberSize = 64;

        #region INI 파일 Windows API 호출 메서드 정의
        /// <summary>
        /// 윈도우 INI 파일에서 특정 섹션의 문자열 키 값을 읽어오는 API 메서드
        /// </summary>
        /// <param name="lpAppName">섹션 이름</param>
        /// <param name="lpKeyName">섹션 내부 키 이름</param>
        /// <param name="lpDefault">키 값이 없을 경우의 기본값</param>
        /// <param name="lpReturnedString">읽어올 키 값을 받을 문자열 버퍼</param>
        /// <param name="nSize">문자열 버퍼의 길이</param>
        /// <param name="lpFileName">INI 파일의 경로명</param>
        /// <returns>성공 시 0보다 큰 값, 실패 시 0</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, StringBuilder lpReturnedString, uint nSize, string lpFileName);

        /// <summary>
        /// 윈도우 INI 파일에서 특정 섹션의 문자열(문자형) 키 값을 읽어오는 API 메서드
        /// </summary>
        /// <param name="lpAppName">섹션 이름</param>
        /// <param name="lpKeyName">섹션 내부 키 이름</param>
        /// <param name="lpDefault">키 값이 없을 경우의 기본값</param>
        /// <param name="lpReturnedString">읽어올 키 값을 받을 문자 버퍼</param>
        /// <param name="nSize">문자 버퍼의 길이</param>
        /// <param name="lpFileName">INI 파일의 경로명</param>
        /// <returns>성공 시 0보다 큰 값, 실패 시 0</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetPrivateProfileString(string lpAppName, string lpKeyName, string lpDefault, [In, Out] char[] lpReturnedString, uint nSize, string lpFileName);

        /// <summary>
        /// 윈도우 INI 파일에서 특정 섹션의 숫자형 키 값을 읽어오는 API 메서드
        /// </summary>
        /// <param name="lpAppName">섹션 이름</param>
        /// <param name="lpKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">키 값이 없을 경우의 기본값</param>
        /// <param name="lpFileName">INI 파일의 경로명</param>
        /// <returns>성공 시 키 값의 정수형 값을 반환, 실패 시 0 반환</returns>
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Auto)]
        public static extern uint GetPrivateProfileInt(string lpAppName, string lpKeyName, int nDefault, string lpFileName);

        /// <summary>
        /// 윈도우 INI 파일에서 특정 섹션의 모든 키 값을 읽어오는 API 메서드
        /// </summary>
        /// <param name="lpAppName">섹션 이름</param>
        /// <param name="lpszReturnBuffer">키 값들을 받을 버퍼</param>
        /// <param name="nSize">버퍼의 길이</param>
        /// <param name="lpFileName">INI 파일의 경로명</param>
        /// <returns>성공 시 실제 읽어온 크기, 실패 시 0</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetPrivateProfileSection(string lpAppName, string lpszReturnBuffer, uint nSize, string lpFileName);

        /// <summary>
        /// 윈도우 INI 파일에서 섹션명을 읽기 위한 API 메서드
        /// </summary>
        /// <param name="lpszReturnBuffer">섹션명들을 받을 버퍼</param>
        /// <param name="nSize">버퍼 크기</param>
        /// <param name="lpFileName">INI 파일 경로명</param>
        /// <returns>성공 시 실제 읽어 온 크기, 실패 시 0</returns>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern uint GetPrivateProfileSectionNames(string lpszReturnBuffer, uint nSize, string lpFileName);

        /// <summary>
        /// 윈도우 INI 파일에 문자열 키 값을 쓰기 위한 API 메서드
        /// </summary>
        /// <param name="lpAppName">섹션명</param>
        /// <param name="lpKeyName">섹션 내부 키 이름</param>
        /// <param name="lpString">키에 저장할 내용</param>
        /// <param name="lpFileName">INI 파일 경로명</param>
        /// <returns>성공 시 0보다 큼, 실패 시 0</returns>
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Auto)]
        public static extern uint WritePrivateProfileString(string lpAppName, string lpKeyName, string lpString, string lpFileName);

        /// <summary>
        /// 윈도우 INI 파일에서 섹션 명을 만들기 위한 API 메서드
        /// </summary>
        /// <param name="lpAppName">섹션명</param>
        /// <param name="lpString">저장할 섹션명 내용</param>
        /// <param name="lpFileName">INI 파일 경로명</param>
        /// <returns>처리 결과 코드 값</returns>
        [DllImport("KERNEL32.DLL", CharSet = CharSet.Auto)]
        public static extern uint WritePrivateProfileSection(string lpAppName, string lpString, string lpFileName);
        #endregion

        #region INI 파일 읽기 메서드 정의
        /// <summary>
        /// INI 섹션의 키 값 문자열을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="sDefault">기본값</param>
        /// <param name="iSize">최대 문자열 버퍼 크기</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 문자열 값</returns>
        public static string GetString(string sAppName, string sKeyName, string sDefault, uint iSize, string sFilePath)
        {
            // The buffer capacity and the size passed to the API are the same iSize, so a value
            // longer than iSize - 1 characters comes back cut short rather than failing.
            StringBuilder oBuffer = new StringBuilder((int)iSize);
            // The return count is ignored. A missing key or a missing file yields sDefault, so
            // callers cannot tell a stored value from the default.
            GetPrivateProfileString(sAppName, sKeyName, sDefault, oBuffer, iSize, sFilePath);
            return oBuffer.ToString();
        }

        /// <summary>
        /// INI 섹션의 Boolean 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="bDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 Boolean 값</returns>
        public static Boolean GetBoolean(string sAppName, string sKeyName, Boolean bDefault, string sFilePath)
        {
            // GetBoolean accepts only what Boolean.TryParse accepts ("True"/"False", any case).
            // Values such as "1", "0", "yes" or "on" fall back to bDefault.
            Boolean bResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = bDefault.ToString();
                // The default is passed as text so that a missing key parses back to bDefault. An
                // unparsable stored value also returns bDefault.
                if (Boolean.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out bResult) == true)
                    return bResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return bDefault;
        }
        #endregion

        #region INI 파일 숫자 값 읽기 메서드 정의
        #region 정수형 변형
        /// <summary>
        /// INI 섹션의 8비트 정수형(sbyte) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 정수형 값</returns>
        public static sbyte GetSByte(string sAppName, string sKeyName, sbyte nDefault, string sFilePath)
        {
            // All typed getters below share one pattern. They read at most MaxNumberSize (64)
            // characters, parse with the current culture, and return nDefault on a missing key,
            // empty text, bad format or overflow.
            sbyte nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // Out-of-range text such as "200" fails sbyte.TryParse (range -128..127), so
                // nDefault is returned instead of a wrapped value.
                if (sbyte.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }

        /// <summary>
        /// INI 섹션의 8비트 부호 없는 정수형(byte) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 정수형 값</returns>
        public static byte GetByte(string sAppName, string sKeyName, byte nDefault, string sFilePath)
        {
            byte nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // Negative text such as "-1" fails byte.TryParse, so nDefault is returned.
                if (byte.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }

        /// <summary>
        /// INI 섹션의 16비트 정수(short) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 정수형 값</returns>
        public static short GetInt16(string sAppName, string sKeyName, short nDefault, string sFilePath)
        {
            short nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // The range is -32768..32767. For example, "40000" gives nDefault.
                if (short.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }

        /// <summary>
        /// INI 섹션의 16비트 부호 없는 정수(ushort) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 정수형 값</returns>
        public static ushort GetUInt16(string sAppName, string sKeyName, ushort nDefault, string sFilePath)
        {
            ushort nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // The range is 0..65535. Negative text gives nDefault.
                if (ushort.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }

        /// <summary>
        /// INI 섹션의 32비트 정수(int) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 정수형 값</returns>
        public static int GetInt32(string sAppName, string sKeyName, int nDefault, string sFilePath)
        {
            int nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // Hex text such as "0x10" is not accepted by int.TryParse and gives nDefault.
                if (int.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }

        /// <summary>
        /// INI 섹션의 32비트 부호 없는 정수(uint) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 정수형 값</returns>
        public static uint GetUInt32(string sAppName, string sKeyName, uint nDefault, string sFilePath)
        {
            uint nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // The range is 0..4294967295. Negative text gives nDefault.
                if (uint.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }

        /// <summary>
        /// INI 섹션의 64비트 정수(long) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 정수형 값</returns>
        public static long GetInt64(string sAppName, string sKeyName, long nDefault, string sFilePath)
        {
            long nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // A 64-character read easily holds any long, whose longest form is 20 characters.
                if (long.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }

        /// <summary>
        /// INI 섹션의 64비트 부호 없는 정수(ulong) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 정수형 값</returns>
        public static ulong GetUInt64(string sAppName, string sKeyName, ulong nDefault, string sFilePath)
        {
            ulong nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // Any ulong fits in the 64-character read, with at most 20 digits.
                if (ulong.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }
        #endregion

        #region 부동소수점형 변형
        /// <summary>
        /// INI 섹션의 10진수 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 숫자 값</returns>
        public static decimal GetDecimal(string sAppName, string sKeyName, decimal nDefault, string sFilePath)
        {
            // Parsing uses the current culture, so a value written with "." may fail to parse, and
            // return nDefault, under a culture whose decimal separator is ",".
            decimal nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // nDefault.ToString() is also culture-formatted, so the default round-trips under
                // the same culture.
                if (decimal.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }

        /// <summary>
        /// INI 섹션의 단정밀도 부동소수점형(single) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 숫자 값</returns>
        public static float GetSingle(string sAppName, string sKeyName, float nDefault, string sFilePath)
        {
            float nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // float.TryParse rounds to single precision. For example, "0.1" is stored as the
                // nearest float, not exactly 0.1.
                if (float.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }

        /// <summary>
        /// INI 섹션의 배정밀도 부동소수점형(double) 값을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nDefault">기본값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 숫자 값</returns>
        public static double GetDouble(string sAppName, string sKeyName, double nDefault, string sFilePath)
        {
            double nResult;

            try
            {
                // 기본값, 키 값 읽기, 결과 반환
                string sDefault = nDefault.ToString();
                // As with the other floating getters, the culture decides the decimal separator
                // both when formatting the default and when parsing.
                if (double.TryParse(GetString(sAppName, sKeyName, sDefault, MaxNumberSize, sFilePath), out nResult) == true)
                    return nResult;
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return nDefault;
        }
        #endregion
        #endregion

        #region INI 파일 섹션 키&값 읽기 메서드 정의
        /// <summary>
        /// INI 섹션에 저장된 "키=값" 쌍 모두를 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 "키=값" 문자열 배열</returns>
        public static string[] GetSection(string sAppName, string sFilePath)
        {
            // GetSection returns null on every failure: a missing or empty file, a missing
            // section, a buffer too small for the section, or an exception.
            try
            {
                // 버퍼 할당
                Int32 iFileSize = (Int32)GetFileSize(sFilePath);
                if (iFileSize == 0) return null;

                // The API fills this buffer with entries separated by '\0' and ending in a double
                // '\0'.
                string sBuffer = new string('\0', iFileSize);

                // 내용 읽기, 처리 결과 취합, 반환
                uint dwRet = GetPrivateProfileSection(sAppName, sBuffer, (uint)sBuffer.Length, sFilePath);
                // The API returns nSize - 2 when the buffer was too small and the data was
                // truncated. That result, like 0 for an empty or missing section, is treated as no
                // data.
                if (dwRet == iFileSize - 2 || dwRet == 0) return null;
                // dwRet excludes the final terminator. Dropping one more character removes the
                // last entry's '\0', so Split does not add a trailing empty entry. For example,
                // "a=1\0b=2\0" with dwRet 8 gives "a=1\0b=2", then ["a=1", "b=2"].
                return sBuffer.Substring(0, (Int32)dwRet - 1).TrimEnd().Split(new char[] { '\0' });
            }
            catch { /* 오류 내용 별도 처리 안 함 */ }
            return null;
        }

        /// <summary>
        /// INI 섹션의 키 목록을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 키 목록</returns>
        public static List<string> GetSectionKeys(string sAppName, string sFilePath)
        {
            // The result is never null. A missing section or unreadable file gives an empty list.
            List<string> oResult = new List<string>();

            // 내용 읽기
            string[] sTexts = GetSection(sAppName, sFilePath);
            if (sTexts != null)
            {
                foreach (string sText in sTexts)
                {
                    string sKey, sVal;
                    // Comment lines, blank lines and lines without "=" or without a key are
                    // skipped by GetKeyValue.
                    if (GetKeyValue(sText, out sKey, out sVal) == true)
                    { 
                        // 중복 헤더이면 건너뜀
                        if (oResult.Contains(sKey)) continue; 

                        // 목록에 키 추가
                        oResult.Add(sKey);
                    }
                }
            }

            // 반환
            return oResult;
        }

        /// <summary>
        /// INI 섹션의 "키=값" 쌍 딕셔너리를 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 "키=값" 딕셔너리</returns>
        public static Dictionary<string, string> GetSectionItems(string sAppName, string sFilePath)
        {
            // The result is never null. Keys compare case-sensitively, although the INI API itself
            // matches keys without regard to case.
            Dictionary<string, string> oResult = new Dictionary<string, string>();

            // 내용 읽기
            string[] sTexts = GetSection(sAppName, sFilePath);
            if (sTexts != null)
            {
                // 딕셔너리 구성
                foreach (string sText in sTexts)
                {
                    string sKey, sVal;
                    if (GetKeyValue(sText, out sKey, out sVal) == true)
                    {
                        // 중복 헤더이면 건너뜀
                        if (oResult.ContainsKey(sKey)) continue; 

                        // 목록에 키 추가
                        oResult.Add(sKey, sVal);
                    }
                }
            }

            // 반환
            return oResult;
        }

        /// <summary>
        /// INI 파일의 섹션 목록을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>섹션 문자열 배열</returns>
        public static string[] GetSectionNames(string sFilePath)
        {
            // Like GetSection, this returns null on a missing or empty file or when no names are
            // read.
            try
            {
                // 버퍼 할당
                uint iFileSize = (uint)GetFileSize(sFilePath);
                if (iFileSize == 0) return null;

                // The file size bounds the total length of all bracketed section names, so the
                // buffer cannot be smaller than the name list.
                string sBuffer = new string('\0', (int)iFileSize);

                // 내용 읽기, 처리 결과 취합, 반환
                uint dwRet = GetPrivateProfileSectionNames(sBuffer, iFileSize, sFilePath);
                if (dwRet == 0) return null;
                // Same trimming as GetSection: dwRet - 1 drops the last name's terminator, so no
                // empty trailing entry appears.
                return sBuffer.Substring(0, (Int32)dwRet - 1).TrimEnd().Split(new char[] { '\0' });
            }
            catch { /* 별도 오류 처리 안 함 */ }
            return null;
        }
        #endregion

        #region INI 파일 쓰기 메서드 정의
        /// <summary>
        /// INI 섹션에 지정된 숫자 키에 해당 값을 기록하기 위한 메서드
        /// </summary>
        /// <typeparam name="T">숫자 타입 정의</typeparam>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nValue">저장할 값</param>
        /// <param name="sFilePath">INI 파일 경로명</param>
        /// <returns>처리 결과 코드 값</returns>
        public static bool WriteNumeric<T>(string sAppName, string sKeyName, T nValue, string sFilePath)
        {
            // The value is written with nValue.ToString() in the current culture. The typed
            // getters parse with the same culture, so reads and writes must run under matching
            // cultures. A nonzero API result maps to true.
            return (WritePrivateProfileString(sAppName, sKeyName, nValue.ToString(), sFilePath) == 0) ? false : true;
        }
        #endregion

        #region INI "키=값" 텍스트 분리 매서드 정의
        /// <summary>
        /// INI의 "키=값" 문자열을 분리하기 위한 메서드
        /// </summary>
        /// <param name="sText">입력할 원본 문자열</param>
        /// <param name="sKey">출력할 키 문자열</param>
        /// <param name="sValue">출력할 값 문자열</param>
        /// <returns>true = 성공, false = 실패</returns>
        public static bool GetKeyValue(string sText, out string sKey, out string sValue)
        {
            // 출력 초기화
            sKey = "";
            // Both outputs are always set, even on failure, so callers may read them without
            // checking the result.
            sValue = "";

            // 검증
            if (sText == null) return false;

            // 앞뒤 공백 지움
            sText = LibString.TrimSpaceTab(sText);

            // 검증
            if (sText.Length == 0) return false;  // 빈 문자열이면 실패
            // Lines starting with ";" or "'" are treated as comments and are never returned as
            // keys.
            if (sText.StartsWith(";") == true) return false; // ";"로 시작하면 주석
            if (sText.StartsWith("'") == true) return false; // "'"로 시작하면 주석

            // "=" 문자 검색
            int iFind = sText.IndexOf('=');
            // Text without "=" is not a key/value line. Only the first "=" splits, so "a=b=c"
            // gives key "a" and value "b=c".
            if (iFind == -1) return false;

            // 앞뒤 공백 지우고 출력
            sKey = LibString.TrimSpaceTab(sText.Substring(0, iFind));
            // A line such as "=value" has no key and is rejected.
            if (sKey.Length == 0) return false;
            if (iFind < sText.Length)
                sValue = LibString.TrimSpaceTab(sText.Substring(iFind + 1));

            // 성공 반환
            return true;
        }
        #endregion

        #region 파일 데이터 크기 확인 메서드
        /// <summary>
        /// 파일 크기 확인 메서드
        /// </summary>
        /// <param name="sFilePath">파일 경로명</param>
        /// <returns>파일 크기, 오류는 0</returns>
        private static long GetFileSize(string sFilePath)
        {
            // Any failure, such as a bad path or a missing file, is reported as size 0. The
            // section readers treat 0 as "no data".
            try
            {
                System.IO.FileInfo oFile = new System.IO.FileInfo(sFilePath);
                // FileInfo.Length is in bytes, and this byte count is used as the buffer's
                // character count.
                return oFile.Length;
            }
            catch { /* 오류 내용 별도 처리 안 함 */ }
            return 0;
        }
        #endregion
    }
    #endregion
}
