using System;

namespace TELRIVIA.MLV5.Authenticate
{
    /// <summary>
    /// Representa la información de evaluación de la aplicación.
    /// </summary>
    [Serializable]
    public class EvaluationHistory
    {
        /// <summary>
        /// Representa el número de días de evaluación de la licencia.
        /// </summary>
        public const int EVALUATION_PERIOD_DAYS = 30;
        #region プライベートフィールド

        /// <summary>
        /// 評価開始日フィールド。
        /// </summary>
        private DateTime _startDate;
        /// <summary>
        /// 評価終了日フィールド。
        /// </summary>
        private DateTime _endDate;
        /// <summary>
        /// エディションフィールド。
        /// </summary>
        private Edition _edition;

        #endregion

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// Constructor.
        /// </summary>
        public EvaluationHistory()
        {
            // プロパティ初期化
            this._startDate = DateTime.MinValue;
            // With start and end both MinValue, IsExpired stays false, so a default instance never
            // expires.
            this._endDate = DateTime.MinValue;
            this._edition = Edition.Enterprise;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="startDate">評価開始日。</param>
        /// <param name="edition">エディション。</param>
        public EvaluationHistory(DateTime startDate, Edition edition)
        {
            // プロパティ初期化
            this._startDate = startDate;
            // Example: a start of 1 April gives an end of 1 May. AddDays keeps the time of day of
            // the start.
            this._endDate = this._startDate.AddDays(EVALUATION_PERIOD_DAYS);
            this._edition = edition;
        }

        #endregion

        #region 公開プロパティ

        /// <summary>
        /// Gets or sets the _startDate.
        /// </summary>
        /// <value>The _startDate.</value>
        public DateTime StartDate
        {
            set
            {
                if (value == this._startDate)
                {
                    return;
                }

                // EndDate is not recalculated here. Set it separately when the start moves.
                this._startDate = value;
            }
            get
            {
                return this._startDate;
            }
        }

        /// <summary>
        /// Gets or sets the _endDate.
        /// </summary>
        /// <value>The _endDate.</value>
        public DateTime EndDate
        {
            set
            {
                if (value == this._endDate)
                {
                    return;
                }

                this._endDate = value;
            }
            get
            {
                return this._endDate;
            }
        }

        /// <summary>
        /// Gets or sets the _edition.
        /// </summary>
        /// <value>The _edition.</value>
        public Edition Edition
        {
            set
            {
                if (value == this._edition)
                {
                    return;
                }

                this._edition = value;
            }
            get
            {
                return this._edition;
            }
        }

        /// <summary>
        /// 評価期間の期限が切れたかどうかを示す値を取得する。
        /// </summary>
        public bool IsExpired
        {
            get
            {
                // A start date later than today counts as expired, so setting the clock back
                // before the start does not reopen the period. Today is midnight, so a start
                // carrying a time of day counts as future for the whole of that day.
                if (DateTime.Today < this._startDate) return true;

                // If the end is not after the start, as with both at MinValue, the date check is
                // skipped. Otherwise expiry begins the day after EndDate: with an end of 1 May,
                // the period is still valid on 1 May and expired on 2 May.
                return this._endDate > this._startDate && DateTime.Today > this._endDate;
            }
        }

        #endregion
    }
}
