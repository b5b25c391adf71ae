/*
 * Remoting lease sponsor. Each renewal request from a lease is answered with that lease's own
 * InitialLeaseTime, which the remoting runtime then uses as the extension.
 */
using System;
using System.Runtime.Remoting.Lifetime;
namespace TELRIVIA.MLV5
{
    /// <summary>
    /// リモート用のオブジェクトがスペンサーです。
    /// </summary>
    public class BarSponsor  : MarshalByRefObject, ISponsor 
    {
        /// <summary>
        /// リモートオブジェクトのLease寿命を更新してスポンサーで管理します。
        /// </summary>
        /// <param name="lease">リモートオブジェクト</param>
        /// <returns>更新後のInitialLeaseTime</returns>
        public TimeSpan Renewal(ILease lease)
        {
            return lease.InitialLeaseTime;
        }
    }
}
