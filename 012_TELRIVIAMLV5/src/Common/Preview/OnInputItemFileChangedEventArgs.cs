using System;

namespace TELRIVIA.MLV5.Common.Preview
{
    /// <summary>
    /// 데이터 파일이 변경 되었을 때 
    /// </summary>
    public class OnInputItemFileChangedEventArgs : EventArgs
    {
        /// <summary>
        /// 새 인스턴스 생성
        /// </summary>
        /// <param name="sMLFilePath">라벨 파일 경로</param>
        public OnInputItemFileChangedEventArgs(string sMLFilePath)
        {
            this.MLFilePath = sMLFilePath;
        }
        
        /// <summary>
        /// 라벨 파일 경로를 가져옵니다.
        /// </summary>
        public string MLFilePath { get; private set; }
    }
}
