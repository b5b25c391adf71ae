using System;
using System.Collections.Generic;

namespace TELRIVIA.MLV5
{
    #region IniFile 클래스
    /// <summary>
    /// INI 파일 제어 클래스
    /// </summary>
    public class IniFile
    {
        #region IniFile 클래스 필드 정의
        /// <summary>
        /// INI 파일의 경로명
        /// </summary>
        private string m_sFilePath;

        /// <summary>
        /// 문자열을 읽어올 때의 최대 버퍼 크기
        /// </summary>
        private int m_iMaxStringSize = 2048;

        /// <summary>
        /// 키 값 읽기 실패 시 문자열의 기본값
        /// </summary>
        private string m_sDefaultString = "";
        #endregion

        #region IniFile 생성자 정의
        /// <summary>
        /// INI 제어 클래스 생성자
        /// </summary>
        public IniFile(string sFilePath) 
        {
            // The path is stored as given and is not checked. A missing file makes reads return
            // their defaults or null, rather than throwing.
            m_sFilePath = sFilePath;
        }
        #endregion

        #region IniFile 속성 정의
        /// <summary>
        /// INI 파일의 경로명
        /// </summary>
        public string FilePath
        {
            get { return m_sFilePath; }
            set { m_sFilePath = value; }
        }

        /// <summary>
        /// 문자열을 읽어올 때의 최대 버퍼 크기
        /// </summary>
        public int MaxStringSize
        {
            // This size is the character capacity passed to the API. Values longer than
            // MaxStringSize - 1 are truncated. A negative value would wrap when cast to uint.
            get { return m_iMaxStringSize; }
            set { m_iMaxStringSize = value; }
        }

        /// <summary>
        /// 키 값 읽기 실패 시 문자열의 기본값
        /// </summary>
        public string DefaultString
        {
            // This default is returned by GetString whenever the key or the file is missing.
            get { return m_sDefaultString; }
            set { m_sDefaultString = value; }
        }
        #endregion

        #region INI 파일 읽기 메서드 정의
        /// <summary>
        /// INI 파일에서 키 값 문자열을 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 문자열 값</returns>
        public string GetString(string sAppName, string sKeyName)
        {
            // Each call reads the file again, so changes made by other writers are visible right
            // away.
            return LibIniFile.GetString(sAppName, sKeyName, DefaultString, (uint)MaxStringSize, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 Boolean형으로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 Boolean 값</returns>
        public Boolean GetBoolean(string sAppName, string sKeyName)
        {
            // Missing or non-Boolean values read as false. The wrapper cannot tell these apart
            // from a stored "False".
            return LibIniFile.GetBoolean(sAppName, sKeyName, false, FilePath);
        }
        #endregion

        #region INI 파일 숫자 키 값 읽기 메서드 정의
        #region 정수형 변형 메서드
        /// <summary>
        /// INI 파일에서 키 값을 8비트 정수(sbyte)로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 정수형 값</returns>
        public sbyte GetSByte(string sAppName, string sKeyName)
        {
            // The numeric wrappers all use 0 as the default, so a missing key, a bad value and a
            // stored 0 look the same to the caller.
            return LibIniFile.GetSByte(sAppName, sKeyName, 0, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 8비트 부호 없는 정수(byte)로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 정수형 값</returns>
        public byte GetByte(string sAppName, string sKeyName)
        {
            return LibIniFile.GetByte(sAppName, sKeyName, 0, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 16비트 정수(short)로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 정수형 값</returns>
        public Int16 GetInt16(string sAppName, string sKeyName)
        {
            return LibIniFile.GetInt16(sAppName, sKeyName, 0, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 16비트 부호 없는 정수(ushort)로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 정수형 값</returns>
        public UInt16 GetUInt16(string sAppName, string sKeyName)
        {
            return LibIniFile.GetUInt16(sAppName, sKeyName, 0, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 32비트 정수(int)로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 정수형 값</returns>
        public Int32 GetInt32(string sAppName, string sKeyName)
        {
            return LibIniFile.GetInt32(sAppName, sKeyName, 0, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 32비트 부호 없는 정수(uint)로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 정수형 값</returns>
        public UInt32 GetUInt32(string sAppName, string sKeyName)
        {
            return LibIniFile.GetUInt32(sAppName, sKeyName, 0, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 64비트 정수(long)로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 정수형 값</returns>
        public Int64 GetInt64(string sAppName, string sKeyName)
        {
            return LibIniFile.GetInt64(sAppName, sKeyName, 0, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 64비트 부호 없는 정수(ulong)로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 정수형 값</returns>
        public UInt64 GetUInt64(string sAppName, string sKeyName)
        {
            return LibIniFile.GetUInt64(sAppName, sKeyName, 0, FilePath);
        }
        #endregion

        #region 부동소수점형 변형 메서드
        /// <summary>
        /// INI 파일에서 키 값을 10진수(decimal)로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 숫자 값</returns>
        public decimal GetDecimal(string sAppName, string sKeyName)
        {
            // Decimal and floating reads depend on the current culture's decimal separator, as in
            // LibIniFile.
            return LibIniFile.GetDecimal(sAppName, sKeyName, 0, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 단정밀도 부동소수점형(single)으로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 숫자 값</returns>
        public Single GetSingle(string sAppName, string sKeyName)
        {
            return LibIniFile.GetSingle(sAppName, sKeyName, 0, FilePath);
        }

        /// <summary>
        /// INI 파일에서 키 값을 배정밀도 부동소수점형(double)으로 읽어와 반환하는 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <returns>처리 결과 숫자 값</returns>
        public Double GetDouble(string sAppName, string sKeyName)
        {
            return LibIniFile.GetDouble(sAppName, sKeyName, 0, FilePath);
        }
        #endregion
        #endregion

        #region INI 파일 섹션 키&값 읽기 메서드 정의
        /// <summary>
        /// INI 섹션에 저장된 "키=값" 쌍 모두를 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <returns>처리 결과 "키=값" 문자열 배열</returns>
        public string[] GetSection(string sAppName)
        {
            // This may return null when the file or section is missing, unlike GetSectionKeys and
            // GetSectionItems, which return empty collections.
            return LibIniFile.GetSection(sAppName, FilePath);
        }

        /// <summary>
        /// INI 섹션의 키 목록을 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <returns>처리 결과 키 목록</returns>
        public List<string> GetSectionKeys(string sAppName)
        {
            return LibIniFile.GetSectionKeys(sAppName, FilePath);
        }

        /// <summary>
        /// INI 섹션의 "키=값" 쌍 딕셔너리를 읽어오기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <returns>처리 결과 "키=값" 딕셔너리</returns>
        public Dictionary<string, string> GetSectionItems(string sAppName)
        {
            return LibIniFile.GetSectionItems(sAppName, FilePath);
        }

        /// <summary>
        /// INI 파일의 섹션 목록을 읽어오기 위한 메서드
        /// </summary>
        /// <returns>섹션 문자열 배열</returns>
        public string[] GetSectionNames()
        {
            // This returns null for a missing or empty file.
            return LibIniFile.GetSectionNames(FilePath);
        }
        #endregion

        #region INI 파일 쓰기 메서드 정의
        /// <summary>
        /// INI 파일에 문자열 키 값 정보를 기록하기 위한 메서드
        /// </summary>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="sValue">기록할 문자열 값</param>
        /// <returns>처리 결과 코드 값</returns>
        public bool WriteString(string sAppName, string sKeyName, string sValue)
        {
            // A null sValue is passed straight to the API. A nonzero API result maps to true.
            return (LibIniFile.WritePrivateProfileString(sAppName, sKeyName, sValue, FilePath) == 0) ? false : true;
        }

        /// <summary>
        /// INI 섹션에 지정된 키에 해당 값을 기록하기 위한 메서드
        /// </summary>
        /// <typeparam name="T">숫자 타입 정의</typeparam>
        /// <param name="sAppName">섹션명</param>
        /// <param name="sKeyName">섹션 내부 키 이름</param>
        /// <param name="nValue">저장할 값</param>
        /// <returns>처리 결과 코드 값</returns>
        public bool WriteNumber<T>(string sAppName, string sKeyName, T nValue)
        {
            // The value is formatted with ToString() in the current culture.
            return LibIniFile.WriteNumeric<T>(sAppName, sKeyName, nValue, FilePath);
        }
        #endregion
    }
    #endregion
}
