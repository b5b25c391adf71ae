/*
 * Holds option settings whose only group is appearance: three display thresholds, each made of a
 * number and a time unit. The defaults are 1, 60 and 24 hours; the first two units default to the
 * enum's zero value. ValidateThresholdValues puts hour values on the same scale as the rest and
 * requires the three to rise strictly. Clone builds a deep copy, so an edited copy can be
 * validated and discarded without touching the original.
 */
using TELRIVIA.MLV5.Common.MLFileManager;
using System;

namespace TELRIVIA.MLV5.MLFileManager.App.Data
{
    /// <summary>
    /// 选项设置
    /// </summary>
    public class Option : ICloneable
    {
        #region 属性

        /// <summary>
        /// 外观
        /// </summary>
        public ViewParam View { get; set; } = new ViewParam();
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public Option()
        {

        }

        /// <summary>
        /// 克隆
        /// </summary>
        /// <returns>object</returns>
        public object Clone()
        {
            // Cloning View instead of sharing the reference keeps edits on the copy from reaching
            // this instance's ViewParam.
            return new Option()
            {
                View = this.View.Clone() as ViewParam,
            };
        }

        /// <summary>
        /// 选项设置-外观
        /// </summary>
        public class ViewParam : ICloneable
        {
            #region 属性

            /// <summary>
            /// 阀门阀值1
            /// </summary>
            public int ThresholdOneTimeValue { get; set; } = 1;

            /// <summary>
            /// 阀门阀值1 时间单位
            /// </summary>
            public EnumThresholdViewTimeUnit ThresholdOneTimeUnit { get; set; }

            /// <summary>
            /// 阀门阀值2
            /// </summary>
            public int ThresholdTwoTimeValue { get; set; } = 60;

            /// <summary>
            /// 阀门阀值2 时间单位
            /// </summary>
            public EnumThresholdViewTimeUnit ThresholdTwoTimeUnit { get; set; }

            /// <summary>
            /// 阀门阀值3
            /// </summary>
            public int ThresholdThreeTimeValue { get; set; } = 24;

            /// <summary>
            /// 阀门阀值3 时间单位
            /// </summary>
            public EnumThresholdViewTimeUnit ThresholdThreeTimeUnit { get; set; } = EnumThresholdViewTimeUnit.Hours; // 小时

            #endregion

            /// <summary>
            /// 验证阀值
            /// </summary>
            /// <returns>bool</returns>
            public bool ValidateThresholdValues()
            {
                // Copies are used so that scaling hour values for the comparison never changes the
                // stored properties.
                int x = ThresholdOneTimeValue,
                    y = ThresholdTwoTimeValue,
                    z = ThresholdThreeTimeValue;

                // Only Hours values are scaled, by 60; every other unit is compared as it stands.
                // Example: 30 in another unit, 2 hours and 1 hour become 30, 120 and 60.
                if (ThresholdOneTimeUnit == EnumThresholdViewTimeUnit.Hours) x *= 60;
                if (ThresholdTwoTimeUnit == EnumThresholdViewTimeUnit.Hours) y *= 60;
                if (ThresholdThreeTimeUnit == EnumThresholdViewTimeUnit.Hours) z *= 60;
                // The order must be strictly increasing, so equal thresholds fail. The example
                // above fails because 60 is not greater than 120.
                return (z > y && y > x);
            }

            /// <summary>
            /// 克隆
            /// </summary>
            /// <returns>object</returns>
            public object Clone()
            {
                // All six members are value types, so the copy shares no state with the original.
                return new ViewParam()
                {
                    ThresholdOneTimeUnit = this.ThresholdOneTimeUnit,
                    ThresholdOneTimeValue = this.ThresholdOneTimeValue,
                    ThresholdTwoTimeUnit = this.ThresholdTwoTimeUnit,
                    ThresholdTwoTimeValue = this.ThresholdTwoTimeValue,
                    ThresholdThreeTimeUnit = this.ThresholdThreeTimeUnit,
                    ThresholdThreeTimeValue = this.ThresholdThreeTimeValue,
                };
            }
        }
    }
}
