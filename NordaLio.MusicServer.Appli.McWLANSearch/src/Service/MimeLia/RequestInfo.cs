using System.Net;

namespace NordaLio.MusicServer.Service.MimeLia
{
    /// <summary>
    /// リクエスト情報構造体
    /// </summary>
    public struct RequestInfo {
        /// <summary>
        /// Requestを投げる相手のIP
        /// </summary>
        public IPEndPoint ipEP;

        /// <summary>
        /// Request文字列
        /// </summary>
        public string requestData;

        /// <summary>
        /// 構造体のコンストラクタですよん
        /// </summary>
        /// <param name="ep">リクエスト送信先IPアドレス</param>
        /// <param name="r">リクエスト文字列</param>
        public RequestInfo(IPEndPoint ep, string r) {
            // Because this is a struct, default(RequestInfo) leaves both fields null, and copies
            // share the same endpoint object.
            ipEP = ep;
            requestData = r;
        }
    
    }
}
