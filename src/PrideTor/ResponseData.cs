/// <summary>
/// PrideTorの名前空間
/// </summary>
namespace PrideTor
{
    /// <summary>
    /// Plain holder with no defaults. Fields stay null or zero until assigned.
    /// </summary>
    public class ResponseData
    {
        /// <summary>
        /// コネクションのコード
        /// </summary>
        public ConnectionCode m_ConnectionCode;

        /// <summary>
        /// リクエスト結果
        /// </summary>
        public ConnectionResultType m_Result;

        /// <summary>
        /// リクエスト成功時のメッセージ
        /// </summary>
        public string m_Data;
    }
}
