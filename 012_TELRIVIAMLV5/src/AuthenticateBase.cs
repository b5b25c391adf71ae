using System;
using System.Collections.Generic;
using System.Linq;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// MLシリーズ認証部品の基底クラス
    /// </summary>
    public abstract class AuthenticateBase
    {
        /// <summary>
        /// アプリケーションタイプ
        /// </summary>
        private readonly Common.App.EnumApplicationType m_eApplicationType;

        /// <summary>
        /// インストールエディション
        /// </summary>
        private readonly EnumEdition m_eInstallEdition;

        /// <summary>
        /// 事前エディション
        /// </summary>
        private readonly EnumOperateEdition m_eBeforeEdition;

        /// <summary>
        /// HASPキー挿入判定
        /// </summary>
        public bool IsHASPInserted = false;

        /// <summary>
        /// 認証を行い運用エディションを返す
        /// </summary>
        /// <param name="bForceAuth">強制認証</param>
        /// <param name="eLicenseAuthResult">ライセンス認証結果</param>
        /// <returns></returns>
        public abstract EnumOperateEdition Authenticate(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult);

        #region Const

        /// <summary>
        /// エディション比較定数リスト
        /// </summary>
        private static class Const
        {
            #region MLDesigner

            /// <summary>
            /// MLDesigner運用エディション定数表(横軸 : インストールエディション, 縦軸 : 使用キーのエディション)
            /// </summary>
            public static readonly EnumOperateEdition[,] MLDesignOperateEdition = new[,]
            {
                {
                    // Enterpriseインストール時
                    EnumOperateEdition.Enterprise,      // Enterprise ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Enterprise ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Enterprise ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Designer,        // Enterprise ＞ Designer (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,       // Enterprise ＞ TrialPlus (体験版デフォルトキー)
                    EnumOperateEdition.TrialPlus,       // Enterprise ＞ TrialPlus (入っていない場合)
                },
                {
                    // Plusインストール時
                    EnumOperateEdition.Enterprise,      // Plus ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Plus ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Plus ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Designer,        // Plus ＞ Designer (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Plus ＞ Trial (体験版デフォルトキー)
                    EnumOperateEdition.Trial,           // Plus ＞ Trial (入っていない場合)
                },
                {
                    // Standardインストール時
                    EnumOperateEdition.Enterprise,      // Standard ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Standard ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Standard ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Designer,        // Standard ＞ Designer (入力されたHASPキーのエディション)
                    EnumOperateEdition.Compact,         // Standard ＞ Compact (体験版デフォルトキー)
                    EnumOperateEdition.Compact          // Standard ＞ Compact (入っていない場合)
                },
                {
                    // Designerインストール時
                    EnumOperateEdition.Enterprise,      // Designer ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Designer ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Designer ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Designer ＞ Designer (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow ,       // Designer ＞ NotAllow (体験版デフォルトキー)
                    EnumOperateEdition.NotAllow ,       // Designer ＞ NotAllow (入っていない場合)
                },
                {
                    // Liteインストール時
                    EnumOperateEdition.Enterprise,      // Lite ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Lite ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Lite ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Designer,        // Lite ＞ Designer (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,        // Lite ＞ TrialPlus (体験版デフォルトキー)
                    EnumOperateEdition.TrialPlus         // Lite ＞ TrialPlus (入っていない場合)
                }
            };


            #endregion

            #region MLSort

            /// <summary>
            /// MLSort運用エディション定数表(横軸 : インストールエディション, 縦軸 : 使用キーのエディション)
            /// </summary>
            public static readonly EnumOperateEdition[,] MLSortOperateEdition = new[,]
            {
                {
                    // Enterpriseインストール時
                    EnumOperateEdition.Enterprise,      // Enterprise ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Enterprise ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Enterprise ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Enterprise ＞ Trial (体験版デフォルトキー)
                    EnumOperateEdition.Trial,           // Enterprise ＞ Trial (入っていない場合)
                    EnumOperateEdition.Trial            // Enterprise ＞ Trial (入っていない場合)
                },
                {
                    // Plusインストール時
                    EnumOperateEdition.Enterprise,      // Plus ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Plus ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Plus ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Plus ＞ Trial (体験版デフォルトキー)
                    EnumOperateEdition.Trial,           // Plus ＞ Trial (体験版デフォルトキー)
                    EnumOperateEdition.Trial            // Plus ＞ Trial (体験版デフォルトキー)
                },
                {
                    // Standardインストール時
                    EnumOperateEdition.Enterprise,      // Standard ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Standard ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Standard ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (体験版デフォルトキー)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow         // Standard ＞ NotAllow (入っていない場合)
                },
                {
                    // Designerのインストール時
                    EnumOperateEdition.Enterprise,      // Designer ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Designer ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Designer ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Designer ＞ NotAllow (体験版デフォルトキー)
                    EnumOperateEdition.NotAllow,        // Designer ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow         // Designer ＞ NotAllow (入っていない場合)
                },
                {
                    // Liteのインストール時
                    EnumOperateEdition.Enterprise,      // Lite ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Lite ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Lite ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Lite ＞ Trial (入っていない場合)
                    EnumOperateEdition.Trial,           // Lite ＞ Trial (入っていない場合)
                    EnumOperateEdition.Trial            // Lite ＞ Trial (入っていない場合)
                }
            };

            #endregion

            #region MLPrint

            /// <summary>
            /// MLPrint運用エディション定数表(横軸 : インストールエディション, 縦軸 : 使用キーのエディション)
            /// </summary>
            public static readonly EnumOperateEdition[,] MLPrintOperateEdition = new[,]
            {
                {
                    // Enterpriseインストール時
                    EnumOperateEdition.Enterprise,      // Enterprise ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Enterprise ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Enterprise ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,       // Enterprise ＞ TrialPlus (体験版デフォルトキー)
                    EnumOperateEdition.Lite,            // Enterprise ＞ Lite (入っていない場合)
                    EnumOperateEdition.TrialPlus        // Enterprise ＞ TrialPlus (入っていない場合)
                },
                {
                    // Plusインストール時
                    EnumOperateEdition.Enterprise,      // Plus ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Plus ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Plus ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Plus ＞ Trial (入っていない場合)
                    EnumOperateEdition.Lite,            // Plus ＞ Lite (体験版デフォルトキー)
                    EnumOperateEdition.Trial            // Plus ＞ Trial (入っていない場合)
                },
                {
                    // Standardインストール時
                    EnumOperateEdition.Enterprise,      // Standard ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Standard ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Standard ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow         // Standard ＞ NotAllow (入っていない場合)
                },
                {
                    // Liteインストール時
                    EnumOperateEdition.Enterprise,      // Lite ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Lite ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Lite ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Lite ＞ Trial (入っていない場合)
                    EnumOperateEdition.Lite,               // Lite ＞ Lite (体験版デフォルトキー)
                    EnumOperateEdition.Trial            // Lite ＞ Trial (入っていない場合)
                },
                {
                    // Designerインストール時
                    EnumOperateEdition.Enterprise,      // Designer ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Designer ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Designer ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,       // Designer ＞ TrialPlus (体験版デフォルトキー)
                    EnumOperateEdition.Lite,            // Designer ＞ Lite (入っていない場合)
                    EnumOperateEdition.TrialPlus        // Designer ＞ TrialPlus (入っていない場合)
                }
            };

            #endregion

            #region MLPresetMaintenance

            /// <summary>
            /// MLPresetMaintenance運用エディション定数表(横軸 : インストールエディション, 縦軸 : 使用キーのエディション)
            /// </summary>
            public static readonly EnumOperateEdition[,] MLPresetMaintenanceOperateEdition = new[,]
            {
                {
                    // Enterpriseインストール時
                    EnumOperateEdition.Enterprise,      // Enterprise ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Enterprise ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Enterprise ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,       // Enterprise ＞ Trial (体験版デフォルトキー)
                    EnumOperateEdition.Lite,            // Enterprise ＞ Lite (入っていない場合)
                    EnumOperateEdition.TrialPlus        // Enterprise ＞ TrialPlus (入っていない場合)
                },
                {
                    // Plusインストール時
                    EnumOperateEdition.Enterprise,      // Plus ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Plus ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Plus ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Plus ＞ Trial (入っていない場合)
                    EnumOperateEdition.Lite,            // Plus ＞ Lite (体験版デフォルトキー)
                    EnumOperateEdition.Trial            // Plus ＞ Trial (入っていない場合)
                },
                {
                    // Standardインストール時
                    EnumOperateEdition.Enterprise,      // Standard ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Standard ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Standard ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow         // Standard ＞ NotAllow (入っていない場合)
                },
                {
                    // Liteインストール時
                    EnumOperateEdition.Enterprise,      // Lite ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Lite ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Lite ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Lite ＞ Trial (入っていない場合)
                    EnumOperateEdition.Lite,            // Lite ＞ Lite (体験版デフォルトキー)
                    EnumOperateEdition.Trial            // Lite ＞ Trial (入っていない場合)
                },
                {
                    // Designerインストール時
                    EnumOperateEdition.Enterprise,      // Designer ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Designer ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Designer ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,       // Designer ＞ TrialPlus (体験版デフォルトキー)
                    EnumOperateEdition.Lite,            // Designer ＞ Lite (入っていない場合)
                    EnumOperateEdition.TrialPlus        // Designer ＞ TrialPlus (入っていない場合)
                }
            };

            #endregion

            #region MLPresetPrint

            /// <summary>
            /// MLPresetPrint運用エディション定数表(横軸 : インストールエディション, 縦軸 : 使用キーのエディション)
            /// </summary>
            public static readonly EnumOperateEdition[,] MLPresetPrintOperateEdition = new[,]
            {
                {
                    // Enterpriseインストール時
                    EnumOperateEdition.Enterprise,      // Enterprise ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Enterprise ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Enterprise ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,       // Enterprise ＞ Trial (体験版デフォルトキー)
                    EnumOperateEdition.Lite,            // Enterprise ＞ Lite (入っていない場合)
                    EnumOperateEdition.TrialPlus        // Enterprise ＞ TrialPlus (入っていない場合)
                },
                {
                    // Plusインストール時
                    EnumOperateEdition.Enterprise,      // Plus ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Plus ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Plus ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Plus ＞ Trial (入っていない場合)
                    EnumOperateEdition.Lite,            // Plus ＞ Lite (体験版デフォルトキー)
                    EnumOperateEdition.Trial            // Plus ＞ Trial (入っていない場合)
                },
                {
                    // Standardインストール時
                    EnumOperateEdition.Enterprise,      // Standard ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Standard ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Standard ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow         // Standard ＞ NotAllow (入っていない場合)
                },
                {
                    // Liteインストール時
                    EnumOperateEdition.Enterprise,      // Lite ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Lite ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Lite ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Lite ＞ Trial (入っていない場合)
                    EnumOperateEdition.Lite,            // Lite ＞ Lite (体験版デフォルトキー)
                    EnumOperateEdition.Trial            // Lite ＞ Trial (入っていない場合)
                },
                {
                    // Designerインストール時
                    EnumOperateEdition.Enterprise,      // Designer ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Designer ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Designer ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,       // Designer ＞ TrialPlus (体験版デフォルトキー)
                    EnumOperateEdition.Lite,            // Designer ＞ Lite (入っていない場合)
                    EnumOperateEdition.TrialPlus        // Designer ＞ TrialPlus (入っていない場合)
                }
            };

            #endregion

            #region MLDataManageConvert

            /// <summary>
            /// MLDataManageConvert運用エディション定数表(横軸 : インストールエディション, 縦軸 : 使用キーのエディション)
            /// </summary>
            public static readonly EnumOperateEdition[,] MLConvertOperateEdition = new[,]
            {
                {
                    // Enterpriseインストール時
                    EnumOperateEdition.Standard,        // Enterprise ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Enterprise ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Enterprise ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Designer,        // Enterprise ＞ Designer (入っていない場合)
                    EnumOperateEdition.NotAllow,        // Enterprise ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow         // Enterprise ＞ NotAllow (入っていない場合)
                },
                {
                    // Plusインストール時
                    EnumOperateEdition.Standard,        // Plus ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Plus ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Plus ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Designer,        // Plus ＞ Designer (入っていない場合)
                    EnumOperateEdition.NotAllow,        // Plus ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow         // Plus ＞ NotAllow (入っていない場合)
                },
                {
                    // Standardインストール時
                    EnumOperateEdition.Standard,        // Standard ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Standard ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Standard ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Designer,        // Standard ＞ Designer (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow         // Standard ＞ NotAllow (入っていない場合)
                },
                {
                    // Designerインストール時
                    EnumOperateEdition.Standard,        // Designer ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Designer ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Designer ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Designer,        // Designer ＞ Designer (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Designer ＞ NotAllow (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow         // Designer ＞ NotAllow (入力されたHASPキーのエディション)
                },
                {
                    // Liteインストール時
                    EnumOperateEdition.Standard,        // Lite ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Lite ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Lite ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Designer,        // Lite ＞ Designer (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Lite ＞ NotAllow (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow         // Lite ＞ NotAllow (入力されたHASPキーのエディション)
                }
            };

            #endregion                                                                     

            #region MLDataManageTools

            /// <summary>
            /// MLDataManageTools運用エディション定数表(横軸 : インストールエディション, 縦軸 : 使用キーのエディション)
            /// </summary>
            public static readonly EnumOperateEdition[,] MLWatchOperateEdition = new[,]
            {
                {
                    // Enterpriseインストール時
                    EnumOperateEdition.Enterprise,      // Enterprise ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Enterprise ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Enterprise ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Enterprise ＞ NotAllow (カウンタ4専用起動または未起動)
                    EnumOperateEdition.Lite,            // Enterprise ＞ Lite (カウンタ4専用起動または未起動)
                    EnumOperateEdition.NotAllow         // Enterprise ＞ NotAllow (入っていない場合)
                },
                {
                    // Plusインストール時
                    EnumOperateEdition.Enterprise,      // Plus ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Plus ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Plus ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Plus ＞ NotAllow (カウンタ4専用起動または未起動)
                    EnumOperateEdition.Lite,            // Plus ＞ Lite (カウンタ4専用起動または未起動)
                    EnumOperateEdition.NotAllow         // Plus ＞ NotAllow (入っていない場合)
                },
                {
                    // Standardインストール時
                    EnumOperateEdition.Enterprise,      // Standard ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Standard ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Standard ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (カウンタ4専用起動または未起動)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (カウンタ4専用起動または未起動)
                    EnumOperateEdition.NotAllow         // Standard ＞ NotAllow (入っていない場合)
                },
                {
                    // Designerインストール時
                    EnumOperateEdition.Enterprise,      // Designer ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Designer ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Designer ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Designer ＞ NotAllow (カウンタ4専用起動または未起動)
                    EnumOperateEdition.Lite,            // Designer ＞ Lite (カウンタ4専用起動または未起動)
                    EnumOperateEdition.NotAllow         // Designer ＞ NotAllow (入っていない場合)
                },
                {
                    // Liteインストール時
                    EnumOperateEdition.Enterprise,      // Lite ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Lite ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Lite ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Lite ＞ NotAllow (カウンタ4専用起動または未起動)
                    EnumOperateEdition.Lite,            // Lite ＞ Lite (カウンタ4専用起動または未起動)
                    EnumOperateEdition.NotAllow         // Lite ＞ NotAllow (入っていない場合)
                }
            };

            #endregion

            #region MLFileManager

            /// <summary>
            /// MLFileManager運用エディション定数表(横軸 : インストールエディション, 縦軸 : 使用キーのエディション)
            /// </summary>
            public static readonly EnumOperateEdition[,] MLFileManagerOperateEdition = new[,]
            {
                {
                    // Enterpriseインストール時
                    EnumOperateEdition.Enterprise,      // Enterprise ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Enterprise ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Enterprise ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,       // Enterprise ＞ TrialPlus (体験版デフォルトキー)
                    EnumOperateEdition.Lite,            // Enterprise ＞ Lite (入っていない場合)
                    EnumOperateEdition.TrialPlus        // Enterprise ＞ TrialPlus (入っていない場合)
                },
                {
                    // Plusインストール時
                    EnumOperateEdition.Enterprise,      // Plus ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Plus ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Plus ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Plus ＞ Trial (体験版デフォルトキー)
                    EnumOperateEdition.Lite,            // Plus ＞ Lite (体験版デフォルトキー)
                    EnumOperateEdition.Trial            // Plus ＞ Trial (入っていない場合)
                },
                {
                    // Standardインストール時
                    EnumOperateEdition.Enterprise,      // Standard ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Standard ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Standard ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow,        // Standard ＞ NotAllow (入っていない場合)
                    EnumOperateEdition.NotAllow         // Standard ＞ NotAllow (入っていない場合)
                },
                {
                    // Liteインストール時
                    EnumOperateEdition.Enterprise,      // Lite ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Lite ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Lite ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.Trial,           // Lite ＞ Trial (入っていない場合)
                    EnumOperateEdition.Lite,            // Lite ＞ Lite (入っていない場合)
                    EnumOperateEdition.Trial            // Lite ＞ Trial (入っていない場合)
                },
                {
                    // Designerインストール時
                    EnumOperateEdition.Enterprise,      // Designer ＞ Enterprise (入力されたHASPキーのエディション)
                    EnumOperateEdition.Plus,            // Designer ＞ Plus (入力されたHASPキーのエディション)
                    EnumOperateEdition.Standard,        // Designer ＞ Standard (入力されたHASPキーのエディション)
                    EnumOperateEdition.TrialPlus,       // Designer ＞ TrialPlus (体験版デフォルトキー)
                    EnumOperateEdition.Lite,            // Designer ＞ Lite (入っていない場合)
                    EnumOperateEdition.TrialPlus        // Designer ＞ TrialPlus (入っていない場合)
                }
            };

            #endregion                                     
        }
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eApplicationType"></param>
        /// <param name="eInstallEdition"></param>
        /// <param name="eBeforeEdition"></param>
        public AuthenticateBase(Common.App.EnumApplicationType eApplicationType, EnumEdition eInstallEdition, EnumOperateEdition eBeforeEdition)
        {
            // The three values are fixed at construction and never change, so every later edition
            // decision for this instance rests on them.
            this.m_eApplicationType = eApplicationType;
            this.m_eInstallEdition = eInstallEdition;
            this.m_eBeforeEdition = eBeforeEdition;
        }

        /// <summary>
        /// アプリケーションタイプ
        /// </summary>
        protected Common.App.EnumApplicationType ApplicationType
        {
            get { return m_eApplicationType; }
        }

        /// <summary>
        /// インストールエディション
        /// </summary>
        protected EnumEdition InstallEdition
        {
            get { return this.m_eInstallEdition; }
        }

        /// <summary>
        /// 事前エディション
        /// </summary>
        protected EnumOperateEdition BeforeEdition
        {
            get { return m_eBeforeEdition; }
        }

        /// <summary>
        /// エディション比較判定
        /// </summary>
        /// <param name="edition"></param>
        /// <returns></returns>
        public static bool IsOperateEdition(EnumOperateEdition edition)
        {
            // Trial, TrialPlus, Compact and NotAllow are excluded here; only the five full
            // editions count as operating editions.
            if (edition == EnumOperateEdition.Enterprise ||
                edition == EnumOperateEdition.Plus ||
                edition == EnumOperateEdition.Standard ||
                edition == EnumOperateEdition.Designer ||
                edition == EnumOperateEdition.Lite)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// エディション比較判定(印刷アプリケーション用)
        /// </summary>
        /// <param name="edition"></param>
        /// <returns></returns>
        public static bool IsPrintOperateEdition(EnumOperateEdition edition)
        {
            // Same as IsOperateEdition but without Designer, so a Designer edition is not accepted
            // by print applications.
            if (edition == EnumOperateEdition.Enterprise ||
                edition == EnumOperateEdition.Plus ||
                edition == EnumOperateEdition.Standard ||
                edition == EnumOperateEdition.Lite)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// エディション比較判定(Compact判定用)
        /// </summary>
        /// <param name="edition"></param>
        /// <returns></returns>
        public static bool IsCompactEdition(EnumOperateEdition edition)
        {
            if (edition == EnumOperateEdition.Compact)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// エディション比較判定(Trial判定用)
        /// </summary>
        /// <param name="edition"></param>
        /// <returns></returns>
        public static bool IsTrialEdition(EnumOperateEdition edition)
        {
            // Both trial flavours count; TrialPlus differs from Trial only in other checks such as
            // IsAvailableColorPrinter.
            if (edition == EnumOperateEdition.Trial ||
                edition == EnumOperateEdition.TrialPlus)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// エディション比較判定(ネットワークウオッチ使用権エディション用)
        /// </summary>
        /// <param name="edition"></param>
        /// <returns></returns>
        public static bool IsAvailableNetworkWatch(EnumOperateEdition edition)
        {
            return (edition == EnumOperateEdition.Enterprise);
        }

        /// <summary>
        /// エディション比較判定(フォルダ監視拡張メニュー使用権エディション用)
        /// </summary>
        /// <param name="edition"></param>
        /// <returns></returns>
        public static bool IsAvailableFolderWatchExtended(EnumOperateEdition edition)
        {
            return (edition == EnumOperateEdition.Enterprise);
        }

        /// <summary>
        /// エディション比較判定(カラープリンタ使用権エディション用)
        /// </summary>
        /// <param name="edition"></param>
        /// <returns></returns>
        public static bool IsAvailableColorPrinter(EnumOperateEdition edition)
        {
            // TrialPlus is the only non-full edition that gets colour printer rights; Standard,
            // Lite and Trial do not.
            return (edition == EnumOperateEdition.Enterprise ||
                    edition == EnumOperateEdition.Plus ||
                    edition == EnumOperateEdition.TrialPlus);
        }

        /// <summary>
        ///  フォルダファイル指定印刷対応版エディション判定
        /// </summary>
        /// <param name="edition"></param>
        /// <returns></returns>
        public static bool IsEnterpriseEdition(EnumOperateEdition edition)
        {
            return (edition == EnumOperateEdition.Enterprise);
        }

        /// <summary>
        /// ProductVersionファイルを元に運用エディションを判別
        /// </summary>
        /// <returns></returns>
        protected EnumOperateEdition ParseOperateEdition()
        {
            // Maps the installed edition to the operating edition of the same name. Any value
            // outside the five listed throws rather than falling back to NotAllow.
            switch (this.InstallEdition)
            {
                case EnumEdition.Enterprise: return EnumOperateEdition.Enterprise;
                case EnumEdition.Plus: return EnumOperateEdition.Plus;
                case EnumEdition.Standard: return EnumOperateEdition.Standard;
                case EnumEdition.Designer: return EnumOperateEdition.Designer;
                case EnumEdition.Lite: return EnumOperateEdition.Lite;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// HASPキーのエディションを運用エディションに変換
        /// </summary>
        /// <param name="eHaspEdition"></param>
        /// <returns></returns>
        protected EnumOperateEdition ConvertHaspToOperateEdition(EnumHaspEdition HaspEdition)
        {
            // An undefined key value becomes NotAllow here instead of reaching the switch, so only
            // a defined value not listed in the switch can throw.
            if (!Enum.IsDefined(typeof(EnumHaspEdition), HaspEdition))
            {
                return EnumOperateEdition.NotAllow;
            }

            switch (HaspEdition)
            {
                case EnumHaspEdition.Enterprise: return EnumOperateEdition.Enterprise;
                case EnumHaspEdition.Plus: return EnumOperateEdition.Plus;
                case EnumHaspEdition.Standard: return EnumOperateEdition.Standard;
                case EnumHaspEdition.Designer: return EnumOperateEdition.Designer;
                case EnumHaspEdition.Lite: return EnumOperateEdition.Lite;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// HASPキーのエディションを元に運用エディションを判別
        /// </summary>
        /// <param name="HaspEdition">HASPキーで判定されたエディション</param>
        /// <returns></returns>
        protected EnumOperateEdition ParseOperateEdition(EnumHaspEdition HaspEdition)
        {
            // Both enum values are used directly as array indexes below, so undefined values are
            // turned away here. Each table is 5 by 6: the installed edition picks the row and the
            // key edition picks the column, and an index past either bound would throw
            // IndexOutOfRangeException.
            if (!Enum.IsDefined(typeof(EnumEdition), this.InstallEdition) ||
                !Enum.IsDefined(typeof(EnumHaspEdition), HaspEdition))
            {
                return EnumOperateEdition.NotAllow;
            }

            // The tables do not share one row order. MLPrint, MLPresetMaintenance, MLPresetPrint
            // and MLFileManager list Lite before Designer in their row comments, while the other
            // tables list Designer first. Indexing is still by the numeric enum value, so a row's
            // comment can name a different edition than the one that actually selects it.
            switch (ApplicationType)
            {
                case Common.App.EnumApplicationType.MLDesign:
                    // Example: for MLDesign, installed edition 3 with key edition 3 yields
                    // NotAllow, while installed edition 0 with key edition 3 yields Designer.
                    return Const.MLDesignOperateEdition[(int)this.InstallEdition, (int)HaspEdition];

                case Common.App.EnumApplicationType.MLSort:
                    return Const.MLSortOperateEdition[(int)this.InstallEdition, (int)HaspEdition];

                case Common.App.EnumApplicationType.MLPrint:
                    return Const.MLPrintOperateEdition[(int)this.InstallEdition, (int)HaspEdition];

                case Common.App.EnumApplicationType.MLPresetMaintenance:
                    return Const.MLPresetMaintenanceOperateEdition[(int)this.InstallEdition, (int)HaspEdition];

                case Common.App.EnumApplicationType.MLPresetPrint:
                    return Const.MLPresetPrintOperateEdition[(int)this.InstallEdition, (int)HaspEdition];

                case Common.App.EnumApplicationType.MLConvert:
                    return Const.MLConvertOperateEdition[(int)this.InstallEdition, (int)HaspEdition];

                case Common.App.EnumApplicationType.MLWatch:
                // The watch tool and its setting tool share one table, so a change to it affects
                // both.
                case Common.App.EnumApplicationType.MLWatchSettingTool:
                    return Const.MLWatchOperateEdition[(int)this.InstallEdition, (int)HaspEdition];

                case Common.App.EnumApplicationType.MLFileManager:
                    return Const.MLFileManagerOperateEdition[(int)this.InstallEdition, (int)HaspEdition];

                // An application type without its own table throws instead of being refused
                // quietly.
                default:
                    throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// 運用エディションを決定
        /// </summary>
        /// <param name="HaspEditions"></param>
        /// <returns></returns>
        protected EnumOperateEdition DecideOperateEdition(IEnumerable<EnumHaspEdition> HaspEditions)
        {
            // HASPキーのエディションをアプリケーションタイプごとにチェックして運用エディションを決定する
            IEnumerable<EnumOperateEdition> OperationEditions = HaspEditions.Select(eHaspEdition => ParseOperateEdition(eHaspEdition));

            // 運用エディションのリストが空、運用エディションのリストのカウントが1未満の場合は、NotAllowとする。
            if (OperationEditions == null || OperationEditions.Count() < 1)
            {
                // Select never returns null, so in practice this branch runs only when no key
                // editions are passed in.
                return EnumOperateEdition.NotAllow;
            }

            // インストールエディションから運用エディションを取得
            EnumOperateEdition eOperateEdition = ParseOperateEdition();

            // 運用エディションが含まれているかチェック
            if (OperationEditions.Contains(eOperateEdition))
            {
                // When any key maps to the installed edition's operating edition, that edition is
                // kept even if another key would give a higher one.
                return eOperateEdition;
            }

            // 含まれていない場合は、最大のエディション
            OperationEditions = OperationEditions.OrderBy(n => (int)n);

            // Otherwise the lowest enum value wins, which assumes the EnumOperateEdition values
            // are ordered with the higher editions first. The sequence is lazy and gets evaluated
            // again here.
            return OperationEditions.First();
        }

        /// <summary>
        /// 運用エディションを決定
        /// </summary>
        /// <param name="Edition">使用キーのエディション</param>
        /// <returns></returns>
        protected EnumOperateEdition DecideOperateEdition(EnumHaspEdition Edition)
        {
            // With a single key the table is not used: the key's own edition is returned whether
            // or not it matches the install. An undefined key gives NotAllow.
            EnumOperateEdition eTargetEdition = ConvertHaspToOperateEdition(Edition);
            EnumOperateEdition eOperateEdition = ParseOperateEdition();

            if (eTargetEdition == eOperateEdition)
            {
                return eOperateEdition;
            }

            return eTargetEdition;
        }

        /// <summary>
        /// 運用エディションおよび使用中のHASPキーのIDを判別する
        /// </summary>
        /// <param name="HaspInfoList">HASPキー情報リスト</param>
        /// <returns></returns>
        protected LibHASP.strHASPInfo DecideOperateEditionAndKeyID(List<LibHASP.strHASPInfo> HaspInfoList)
        {
            // HASPキーのエディションをアプリケーションタイプごとにチェックして運用エディションを決定する
            IEnumerable<EnumOperateEdition> OperationEditions = HaspInfoList.Select(eHaspEdition => ConvertHaspToOperateEdition(eHaspEdition.eHaspEdition));

            // 運用エディションのリストが空、運用エディションのリストのカウントが1未満の場合
            if (OperationEditions == null || OperationEditions.Count() < 1)
            {
                // 空
                return new List<LibHASP.strHASPInfo>().First();
            }

            // インストールエディションから運用エディションを取得
            EnumOperateEdition eOperateEdition = ParseOperateEdition();
            // The conversions below throw for Trial, TrialPlus, Compact or NotAllow, but only the
            // five full editions can reach them from ConvertHaspToOperateEdition. An undefined key
            // that becomes NotAllow and sorts first would still throw.
            EnumHaspEdition eCnvHaspEdition;

            // 運用エディションが含まれているかチェック
            if (OperationEditions.Contains(eOperateEdition))
            {
                // 含まれている場合
                eCnvHaspEdition = ConvertOperationToHaspEdition(eOperateEdition);
                // When several keys share the same edition, First returns the earliest one in the
                // list.
                return HaspInfoList.First(e => e.eHaspEdition == eCnvHaspEdition);
            }

            // 含まれていない場合は、最大のエディション
            OperationEditions = OperationEditions.OrderBy(n => (int)n);

            // As in DecideOperateEdition, the lowest enum value is taken to be the highest
            // edition.
            eCnvHaspEdition = ConvertOperationToHaspEdition(OperationEditions.First());
            return HaspInfoList.First(e => e.eHaspEdition == eCnvHaspEdition);
        }

        /// <summary>
        /// 運用エディションをHASPキー用のエディションに変換
        /// </summary>
        /// <param name="eEdition"></param>
        /// <returns></returns>
        protected EnumHaspEdition ConvertOperationToHaspEdition(EnumOperateEdition eEdition)
        {
            switch (eEdition)
            {
                case EnumOperateEdition.Enterprise: return EnumHaspEdition.Enterprise;
                case EnumOperateEdition.Plus: return EnumHaspEdition.Plus;
                case EnumOperateEdition.Standard: return EnumHaspEdition.Standard;
                case EnumOperateEdition.Designer: return EnumHaspEdition.Designer;
                case EnumOperateEdition.Lite: return EnumHaspEdition.Lite;
                default: throw new InvalidOperationException();
            }
        }
    }
}
