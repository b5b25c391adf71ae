/*
 * Holds one plug-in object inside another application domain and lets callers reach it through
 * remoting. MLFunction is a MarshalByRefObject. Its Load loads an assembly file, creates the named
 * type with that type's parameterless constructor, and reports success only if the object
 * implements IMLFunction. Run then passes the arguments to that object. InitializeLifetimeService
 * attaches a BarSponsor, whose Renewal returns the lease's initial time each time the remoting
 * infrastructure asks, so the proxy's lease is extended again rather than expiring.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Lifetime;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// スポンサークラス
    /// </summary>
    public class BarSponsor : MarshalByRefObject, ISponsor
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BarSponsor()
        {
        }

        /// <summary>
        /// リースを更新する
        /// </summary>
        /// <param name="lease"></param>
        /// <returns></returns>
        public TimeSpan Renewal(ILease lease)
        {
            // Each time the lease asks this sponsor, it is renewed for its full initial lease
            // time.
            return lease.InitialLeaseTime;
        }
    }


    /// <summary>
    /// ML機能拡張の親インターフェース
    /// </summary>
    public class MLFunction : MarshalByRefObject
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        private object m_oInstance;

        /// <summary>
        /// ライブラリ名
        /// </summary>
        public string m_sLibraryName;

        /// <summary>
        /// クラス名
        /// </summary>
        public string m_sClassName;

        #region LibraryName プロパティ
        /// <summary>
        /// LibraryName プロパティ
        /// </summary>
        public string LibraryName
        {
            get { return m_sLibraryName; }
            set
            {
                if (value != m_sLibraryName)
                {
                    m_sLibraryName = value;
                }
            }
        }
        #endregion
        #region ClassName プロパティ
        /// <summary>
        /// ClassName プロパティ
        /// </summary>
        public string ClassName
        {
            get { return m_sClassName; }
            set
            {
                if (value != m_sClassName)
                {
                    m_sClassName = value;
                }
            }
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MLFunction()
        {
        }

        /// <summary>
        /// ML機能拡張ライブラリ読み込みメソッド（外部呼出し用）
        /// </summary>
        /// <param name="sLibraryName">ライブラリ名</param>
        /// <param name="sClassName">クラス名</param> 
        /// <returns>読み込み成功時は true、それ以外は false を返す</returns> 
        public bool Load(string sLibraryName, string sClassName)
        {
            // Exceptions from LoadFile, GetType or CreateInstance are not caught and reach the
            // caller. Only null results and a failed interface check give false.
            Assembly oAssembly;

            // ライブラリ名からアセンブリをロードする
            oAssembly = Assembly.LoadFile(sLibraryName);
            if (oAssembly == null)
            {
                return false;
            }

            // ロードしたアセンブリからクラスを取得
            var oType = oAssembly.GetType(sClassName);
            if (oType == null)
            {
                return false;
            }

            //外部関数呼出し用のインスタンスを生成
            m_oInstance = Activator.CreateInstance(oType);
            if (m_oInstance == null)
            {
                return false;
            }

            //拡張機能のインターフェースを持っているか確認する
            if (!(m_oInstance is IMLFunction))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// ML機能拡張実行メソッド（外部呼出し用）
        /// </summary>
        /// <param name="oArguments">引数</param>
        /// <param name="sOutData">実行結果</param>
        /// <returns>処理結果</returns>
        public bool Run(List<string> oArguments, out string sOutData)
        {
            sOutData= String.Empty;
            // Run returns false with empty output if Load was never called or did not produce an
            // IMLFunction.
            if (!(m_oInstance is IMLFunction))
            {
                return false;
            }

            return (m_oInstance as IMLFunction).Run(oArguments, out sOutData);            
        }

        /// <summary>
        /// リースにスポンサーを登録して有効期間を延長する
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // A lease is only returned if the base call produced one.
            ILease lease = (ILease)base.InitializeLifetimeService();

            // The sponsor is registered only while the lease is still in its Initial state.
            if (lease.CurrentState == LeaseState.Initial)
            {
                lease.Register(new BarSponsor());
            }

            return lease;
        }
    }
}
