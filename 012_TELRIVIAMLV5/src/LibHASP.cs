/*
 * Determines the operating edition from HASP hardware keys, on top of AuthenticateBase.
 * Authenticate first decides whether a key check is needed at all; when it is, GetHaspEditions
 * queries the attached keys with Hasp.GetInfo, keeps only HL keys, reads each key's products and
 * maps them to an EnumHaspEdition through ParseHaspEdition. GetAuthenticateInfo follows the same
 * query path but also keeps each key's id. GetKeys, GetProducts and GetFeatures each parse the XML
 * reply into a DataSet and hand back an empty table when GetInfo fails, so their callers only test
 * row and column counts.
 */
using Aladdin.HASP;
using TELRIVIA.MLV5.Common.App;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace TELRIVIA.MLV5
{
    /// <summary>
    /// HASP認証
    /// </summary>
    public sealed class LibHASP : AuthenticateBase
    {
        #region "ConfVariables"

        /// <summary>
        /// Product ids and names matched in ParseHaspEdition; either the numeric id or a product
        /// name containing one of these names selects the edition.
        /// </summary>
        private static class Const
        {
            public struct Feature
            {
                public struct Default
                {
                    public const int ID = 1;
                    public const string Name = "TELRIVIA.All";
                }
            }
            public struct Product
            {
                public struct Enterprise
                {
                    public const int ID = 68;
                    public const string Name = "TELRIVIA.MLV6.Enterprise";
                }
                public struct Lite
                {
                    public const int ID = 66;
                    public const string Name = "TELRIVIA.MLV6.Lite";
                }
                public struct MLV6Master
                {
                    public const int ID = 63;
                    public const string Name = "TELRIVIA.MLV6.Master";
                }
                public struct Plus
                {
                    public const int ID = 67;
                    public const string Name = "TELRIVIA.MLV6.Plus";
                }
                public struct TELRIVIAMaster
                {
                    public const int ID = 2;
                    public const string Name = "TELRIVIA.Master";
                }
                public struct Standard
                {
                    public const int ID = 64;
                    public const string Name = "TELRIVIA.MLV6.Standard";
                }
            }
        }
        /// <summary>
        /// Vendor code
        /// </summary>
        private string VendorCode { get; set; }

        #endregion "ConfVariables"

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eApplicationType"></param>
        /// <param name="eInstallEdition"></param>
        /// <param name="eBeforeEdition"></param>
        public LibHASP(EnumApplicationType eApplicationType, EnumEdition eInstallEdition, EnumOperateEdition eBeforeEdition) : base(eApplicationType, eInstallEdition, eBeforeEdition)
        {
            // Vendor code passed to each Hasp.GetInfo and Login call made by this class.
            VendorCode = "YOUR_HASP_VENDOR_CODE";
        }

        /// <summary>
        /// 認証
        /// </summary>
        /// <param name="bForceAuth"></param>
        /// <param name="eLicenseAuthResult"></param>
        /// <returns></returns>
        public override EnumOperateEdition Authenticate(bool bForceAuth, out EnumLicenseAuthResult eLicenseAuthResult)
        {
            // Starts as OK; only the no-key case below changes it.
            eLicenseAuthResult = EnumLicenseAuthResult.OK;
            //強制的に ハードデバイス認証を行うかどうかで処理が変わってくる
            if (!bForceAuth)
            {
                //認証が不要な版下はそのままの値を返却する
                if (IsCompactEdition(BeforeEdition))
                {
                    return BeforeEdition;
                }
                // Without forced authentication these application types take their edition from
                // ParseOperateEdition without querying any key.
                switch (ApplicationType)
                {
                    case EnumApplicationType.MLMaintenance://メンテナンス
                    case EnumApplicationType.LicenseAuthentication://ハード認証
                    case EnumApplicationType.PrinterSetting://端末設定
                    case EnumApplicationType.MultipleSerialNumberService://複数シリアルサービス
                        return ParseOperateEdition();
                    default:
                        break;
                }
            }
            // Reached when bForceAuth is true or the application type needs a key; a forced call
            // also skips the compact-edition shortcut above.
            List<EnumHaspEdition> keys = GetHaspEditions();
            //If no keys found
            if ((keys == null) || (keys.Count < 1))
            {
                // No usable key gives HASPAuthFailed together with the edition ParseOperateEdition
                // derives from EnumHaspEdition.Error.
                eLicenseAuthResult = EnumLicenseAuthResult.HASPAuthFailed;
                return ParseOperateEdition(EnumHaspEdition.Error);
            }
            // Set only once at least one key edition has been found.
            IsHASPInserted = true;
            switch (ApplicationType)
            {
                case EnumApplicationType.MLMaintenance://メンテナンス
                case EnumApplicationType.LicenseAuthentication://ハード認証
                    // For these types the key only has to be present; the edition still comes from
                    // ParseOperateEdition.
                    return ParseOperateEdition();
                case EnumApplicationType.PrinterSetting://端末設定
                case EnumApplicationType.MultipleSerialNumberService://複数シリアルサービス
                case EnumApplicationType.MLProEditor://Edit
                default:
                    break;
            }
            // Every other type, the default included, lets DecideOperateEdition choose among the
            // found editions.
            return DecideOperateEdition(keys);
        }
        /// <summary>
        /// 認証情報取得
        /// </summary>
        /// <returns></returns>
        public strHASPInfo GetAuthenticateInfo()
        {
            // With no usable key the default struct is returned, its sHasp_id null.
            strHASPInfo sHASPInfo = new strHASPInfo();
            List<strHASPInfo> keyInfoList = GetHaspInfoList();
            //If no keys found
            if ((keyInfoList == null) || (keyInfoList.Count < 1))
            {
                return sHASPInfo;
            }
            // DecideOperateEditionAndKeyID chooses among keys that each carry exactly one
            // recognised edition.
            sHASPInfo = DecideOperateEditionAndKeyID(keyInfoList);
            return sHASPInfo;
        }
        public EnumOperateEdition ConvertHaspToOperationEdition(EnumHaspEdition eEdition)
        {
            // Delegates to the base-class conversion so callers can map a key edition to an
            // operating edition.
            return ConvertHaspToOperateEdition(eEdition);
        }
        /// <summary>
        /// 鍵取得
        /// </summary>
        /// <returns></returns>
        private DataTable GetKeys()
        {
            // Returned as it is when GetInfo does not report StatusOk or the reply yields no
            // tables.
            DataTable table = new DataTable("KeyInfoTable");
            // The empty haspscope puts no limit on which keys are listed; the format asks for each
            // key's id, type and related attributes, and callers read them as columns of the first
            // table parsed from the reply.
            string scope_xml = @"<?xml version=""1.0"" encoding=""UTF-8"" ?><haspscope/>";
            string format_xml = @"<?xml version=""1.0"" encoding=""UTF-8"" ?><haspformat root=""hasp_info"">    <hasp>        <attribute name=""id"" />        <attribute name=""type"" />        <attribute name=""version"" />        <attribute name=""hw_version"" />        <attribute name=""production_date"" />        <attribute name=""detachable"" />        <attribute name=""attached"" />        <attribute name=""key_model"" />    </hasp></haspformat>";
            string xmlinfo = string.Empty;
            if (Hasp.GetInfo(scope_xml, format_xml, VendorCode, ref xmlinfo) != HaspStatus.StatusOk)
            {
                return table;
            }
            DataSet ds = new DataSet();
            // ReadXml infers the tables from the reply; its exceptions are not caught here and
            // reach the caller.
            ds.ReadXml(new StringReader(xmlinfo));
            if ((ds == null) || (ds.Tables == null) || (ds.Tables.Count < 1))
            {
                return table;
            }
            table = ds.Tables[0];
            return table;
        }
        /// <summary>
        /// プロダクト取得
        /// </summary>
        /// <param name="KeyID"></param>
        /// <returns></returns>
        private DataTable GetProducts(string KeyID)
        {
            DataTable table = new DataTable("FeatureInfoTable");
            // The key id is inserted with string.Format so that only that key's products are
            // listed, each row carrying an id and a name.
            string scope_xml =@"<?xml version=""1.0"" encoding=""UTF-8"" ?><haspscope>    <hasp id=""{0}"" /></haspscope>";
            scope_xml = string.Format(scope_xml, KeyID);
            string format_xml = @"<haspformat><product>    <element name=""id""/>    <element name=""name""/></product></haspformat>";
            string xmlinfo = string.Empty;
            if (Hasp.GetInfo(scope_xml, format_xml, VendorCode, ref xmlinfo) != HaspStatus.StatusOk)
            {
                return table;
            }
            DataSet ds = new DataSet();
            ds.ReadXml(new StringReader(xmlinfo));
            if ((ds == null) || (ds.Tables == null) || (ds.Tables.Count < 1))
            {
                return table;
            }
            table = ds.Tables[0];
            return table;
        }
        /// <summary>
        /// フィーチャー取得
        /// </summary>
        /// <param name="KeyID"></param>
        /// <param name="ProductID"></param>
        /// <returns></returns>
        private DataTable GetFeatures(string KeyID, string ProductID)
        {
            DataTable table = new DataTable("FeatureInfoTable");
            // Narrows the scope to one product on one key; the format still asks for the product
            // id and name.
            string scope_xml = @"<?xml version=""1.0"" encoding=""UTF-8"" ?><haspscope>    <hasp id=""{0}"" />    <product id=""{1}""/></haspscope>";
            scope_xml = string.Format(scope_xml, KeyID, ProductID);
            string format_xml = @"<haspformat><product>    <element name=""id""/>    <element name=""name""/></product></haspformat>";
            string xmlinfo = string.Empty;
            if (Hasp.GetInfo(scope_xml, format_xml, VendorCode, ref xmlinfo) != HaspStatus.StatusOk)
            {
                return table;
            }
            DataSet ds = new DataSet();
            ds.ReadXml(new StringReader(xmlinfo));
            if ((ds == null) || (ds.Tables == null) || (ds.Tables.Count < 1))
            {
                return table;
            }
            table = ds.Tables[0];
            return table;
        }
        /// <summary>
        /// ログイン
        /// </summary>
        /// <param name="Entity"></param>
        /// <returns></returns>
        private HaspStatus LoginHasp(Hasp Entity)
        {
            // Returns the status of logging in to the given Hasp with the vendor code.
            return Entity.Login(VendorCode);
        }
        /// <summary>
        /// ログイン中かどうか
        /// </summary>
        /// <param name="Entity"></param>
        /// <returns></returns>
        private bool IsLogoutHasp(Hasp Entity)
        {
            // Returns IsLoggedIn unchanged, so true means the session is logged in.
            return Entity.IsLoggedIn();
        }
        /// <summary>
        /// ログアウト
        /// </summary>
        /// <param name="Entity"></param>
        /// <returns></returns>
        private HaspStatus LogoutHasp(Hasp Entity)
        {
            return Entity.Logout();
        }
        /// <summary>
        /// Hasp認証結果のEnum値を返す
        /// </summary>
        /// <returns></returns>
        private List<EnumHaspEdition> GetHaspEditions()
        {
            // May hold one entry per qualifying key, duplicates included, e.g. two Standard keys
            // give [Standard, Standard]; an empty list means no key qualified.
            List<EnumHaspEdition> ret = new List<EnumHaspEdition>();
            using (DataTable haspKeyInfoTable = GetKeys())
            {
                // A missing id or type column makes the reply unusable, so an empty list is
                // returned.
                if ((haspKeyInfoTable == null) || (haspKeyInfoTable.Rows == null) || (haspKeyInfoTable.Rows.Count < 1) || (!haspKeyInfoTable.Columns.Contains("id")) || (!haspKeyInfoTable.Columns.Contains("type")))
                {
                    return ret;
                }
                //HLのキーの場合
                foreach (DataRow oKeyInfo in haspKeyInfoTable.Rows)
                {
                    //キー情報の取得
                    if (oKeyInfo == null)
                    {
                        continue;
                    }
                    string sKeyID = oKeyInfo["id"] as string;
                    string sType = oKeyInfo["type"] as string;
                    // Only keys whose type contains "-HL" are considered; every other key is
                    // skipped.
                    if (string.IsNullOrEmpty(sType) || !sType.Contains("-HL"))
                    {
                        continue;
                    }
                    //Featureを取得
                    using (DataTable haspFeatureInfoTable = GetProducts(sKeyID))
                    {
                        if ((haspFeatureInfoTable == null) || (haspFeatureInfoTable.Rows == null) || (haspFeatureInfoTable.Rows.Count < 1) || (!haspFeatureInfoTable.Columns.Contains("id")) || (!haspFeatureInfoTable.Columns.Contains("name")))
                        {
                            continue;
                        }
                        List<EnumHaspEdition> oListFeatures = new List<EnumHaspEdition>();
                        foreach (DataRow feature in haspFeatureInfoTable.Rows)
                        {
                            int FeaturePID;
                            // Product rows whose id does not parse as an integer are ignored, even
                            // when their name would match.
                            if (int.TryParse(feature["id"] as string, out FeaturePID))
                            {
                                string FeatureName = feature["name"] as string;
                                oListFeatures.Add(ParseHaspEdition(FeaturePID, FeatureName));
                            }
                        }
                        //Feature取得成功のとき
                        if (oListFeatures.Where(oItem => oItem != EnumHaspEdition.Error).Count() == 1)
                        {
                            ret.Add(oListFeatures.First(oItem => oItem != EnumHaspEdition.Error));
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Same filtering as GetHaspEditions, but each result also keeps the key id, for
        /// GetAuthenticateInfo.
        /// </summary>
        private List<strHASPInfo> GetHaspInfoList()
        {
            List<strHASPInfo> ret = new List<strHASPInfo>();
            using (DataTable haspKeyInfoTable = GetKeys())
            {
                if ((haspKeyInfoTable == null) || (haspKeyInfoTable.Rows == null) || (haspKeyInfoTable.Rows.Count < 1) || (!haspKeyInfoTable.Columns.Contains("id")) || (!haspKeyInfoTable.Columns.Contains("type")))
                {
                    return ret;
                }
                //HLのキーの場合
                foreach (DataRow oKeyInfo in haspKeyInfoTable.Rows)
                {
                    //キー情報の取得
                    if (oKeyInfo == null)
                    {
                        continue;
                    }
                    string sKeyID = oKeyInfo["id"] as string;
                    string sType = oKeyInfo["type"] as string;
                    if (string.IsNullOrEmpty(sType) || !sType.Contains("-HL"))
                    {
                        continue;
                    }
                    //Featureを取得
                    using (DataTable haspFeatureInfoTable = GetProducts(sKeyID))
                    {
                        if ((haspFeatureInfoTable == null) || (haspFeatureInfoTable.Rows == null) || (haspFeatureInfoTable.Rows.Count < 1) || (!haspFeatureInfoTable.Columns.Contains("id")) || (!haspFeatureInfoTable.Columns.Contains("name")))
                        {
                            continue;
                        }
                        List<EnumHaspEdition> oListFeatures = new List<EnumHaspEdition>();
                        foreach (DataRow feature in haspFeatureInfoTable.Rows)
                        {
                            int FeaturePID;
                            if (int.TryParse(feature["id"] as string, out FeaturePID))
                            {
                                string FeatureName = feature["name"] as string;
                                oListFeatures.Add(ParseHaspEdition(FeaturePID, FeatureName));
                            }
                        }
                        //Feature取得成功のとき
                        if (oListFeatures.Where(oItem => oItem != EnumHaspEdition.Error).Count() == 1)
                        {
                            // sKeyID is the id column read as a string and is null when that value
                            // is not text.
                            ret.Add(new strHASPInfo { sHasp_id = sKeyID, eHaspEdition = oListFeatures.First(oItem => oItem != EnumHaspEdition.Error) });
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Hasp認証結果から内部値への変換
        /// </summary>
        /// <param name="ProductID"></param>
        /// <param name="ProductName"></param>
        /// <returns></returns>
        private EnumHaspEdition ParseHaspEdition(int ProductID, string ProductName)
        {
            // The checks run from the highest edition down and the first match wins: id 2, 63 or
            // 68, or a name containing one of their names, gives Enterprise; e.g. id 99 named
            // TELRIVIA.MLV6.Plus gives Plus, and id 64 with an empty name gives Standard.
            if (((ProductID == Const.Product.TELRIVIAMaster.ID)
                    || (!string.IsNullOrEmpty(ProductName) && ProductName.Contains(Const.Product.TELRIVIAMaster.Name)))
                || ((ProductID == Const.Product.MLV6Master.ID)
                    || (!string.IsNullOrEmpty(ProductName) && ProductName.Contains(Const.Product.MLV6Master.Name)))
                || ((ProductID == Const.Product.Enterprise.ID)
                    || (!string.IsNullOrEmpty(ProductName) && ProductName.Contains(Const.Product.Enterprise.Name))))
            {
                return EnumHaspEdition.Enterprise;
            }
            if ((ProductID == Const.Product.Plus.ID)
                || !string.IsNullOrEmpty(ProductName) && ProductName.Contains(Const.Product.Plus.Name))
            {
                return EnumHaspEdition.Plus;
            }
            if ((ProductID == Const.Product.Standard.ID)
                || (!string.IsNullOrEmpty(ProductName) && ProductName.Contains(Const.Product.Standard.Name)))
            {
                return EnumHaspEdition.Standard;
            }
            if ((ProductID == Const.Product.Lite.ID)
                || (!string.IsNullOrEmpty(ProductName) && ProductName.Contains(Const.Product.Lite.Name)))
            {
                return EnumHaspEdition.Lite;
            }
            // Anything unmatched is Error, which both callers filter out.
            return EnumHaspEdition.Error;
        }

        /// <summary>
        /// Pairs a key id with the edition read from that key.
        /// </summary>
        public struct strHASPInfo
        {
            public string sHasp_id;
            public EnumHaspEdition eHaspEdition;
        }
    }
}
