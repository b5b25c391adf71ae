/*
 * Base for resource-conversion screens: it adds Option, exit, convert-start and convert-end ribbon
 * commands to the file-search base and runs the conversion on a BackgroundWorker.
 * ConvertStartExecute starts the worker, derived classes do the work in ConvertWorker_DoWork and
 * handle progress in ConvertWorker_ProgressChanged, and ConvertEndExecute asks the worker to
 * cancel. When a run ends, the completion handler sets Status to AfterConvert or CancelConvert and
 * refreshes the commands. The CanExecute checks read Status, so Option and exit stay disabled
 * while a search or conversion is running.
 */
namespace TELRIVIA.MLV5.Common.MLConvert
{
    using System;
    using System.Windows;
    using System.ComponentModel;
    using TELRIVIA.MLV5.Common.App;

    /// <summary>
    /// 자원변환 프로그램을 위한 MLConvert 기본 클래스
    /// </summary>
    public abstract class ConvertBase : FileSearchBase
    {

        #region DependencyProperty
        /// <summary>
        /// Dependency properties that back the four ribbon commands; CommandInitialize fills them
        /// so that views can bind to them.
        /// </summary>
        public static readonly DependencyProperty OptionCommandProperty =
            DependencyProperty.Register("OptionCommand", typeof(RibbonCommand), typeof(ConvertBase));

        public static readonly DependencyProperty AplExitCommandProperty =
            DependencyProperty.Register("AplExitCommand", typeof(RibbonCommand), typeof(ConvertBase));

        public static readonly DependencyProperty ConvertStartCommandProperty =
            DependencyProperty.Register("ConvertStartCommand", typeof(RibbonCommand), typeof(ConvertBase));

        public static readonly DependencyProperty ConvertEndCommandProperty =
            DependencyProperty.Register("ConvertEndCommand", typeof(RibbonCommand), typeof(ConvertBase));
        #endregion

        #region Properties

        public RibbonCommand OptionCommand
        {
            get { return (RibbonCommand)GetValue(OptionCommandProperty); }
            set { SetValue(OptionCommandProperty, value); }
        }

        public RibbonCommand AplExitCommand
        {
            get { return (RibbonCommand)GetValue(AplExitCommandProperty); }
            set { SetValue(AplExitCommandProperty, value); }
        }

        public RibbonCommand ConvertStartCommand
        {
            get { return (RibbonCommand)GetValue(ConvertStartCommandProperty); }
            set { SetValue(ConvertStartCommandProperty, value); }
        }

        public RibbonCommand ConvertEndCommand
        {
            get { return (RibbonCommand)GetValue(ConvertEndCommandProperty); }
            set { SetValue(ConvertEndCommandProperty, value); }
        }

        #endregion

        #region Members (Worker)

        /// <summary>
        /// One worker is reused for every conversion run; cancellation and progress reporting are
        /// switched on so that CancelAsync and ReportProgress are allowed on it.
        /// </summary>
        private BackgroundWorker m_oConvertWorker = new BackgroundWorker()
        {
            WorkerSupportsCancellation = true,
            WorkerReportsProgress = true
        };

        #endregion

        #region Methods

        public ConvertBase()
            : base()
        {
            // The handlers are wired once here, so every RunWorkerAsync call goes to the same
            // three methods.
            this.m_oConvertWorker.DoWork += new DoWorkEventHandler(this.ConvertWorker_DoWork);
            this.m_oConvertWorker.ProgressChanged += new ProgressChangedEventHandler(this.ConvertWorker_ProgressChanged);
            this.m_oConvertWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(this.ConvertWorker_RunWorkerCompleted);
        }

        #region BindingCommand

        public override bool IsApplicationIdle
        {
            get
            {
                // Idle means neither searching nor converting; any other status, such as
                // AfterConvert or CancelConvert, counts as idle.
                if (this.Status == App.EnumStatus.Search || this.Status == App.EnumStatus.Convert)
                    return false;

                return true;
            }
        }

        public bool OptionCanExecute()
        {
            if (this.IsApplicationIdle)
                return true;

            return false;
        }

        public virtual void OptionExecute(object oParameter)
        {
        }

        public abstract void AplExitExecute(object oParameter);
        public bool AplExitCanExecute()
        {
            if (this.IsApplicationIdle)
                return true;

            return false;
        }

        public override void SearchStartExecute(object oParameter)
        {
            base.SearchStartExecute(oParameter);
        }

        public abstract bool ConvertStartCanExecute();
        /// <summary>
        /// Starts ConvertWorker_DoWork on a thread-pool thread; BackgroundWorker throws
        /// InvalidOperationException if the previous run is still busy.
        /// </summary>
        public virtual void ConvertStartExecute(object oParameter)
        {
            this.m_oConvertWorker.RunWorkerAsync();
        }

        public bool ConvertEndCanExecute()
        {
            // Stopping is offered only while Status is Convert.
            if (this.Status == App.EnumStatus.Convert)
                return true;

            return false;
        }
        public void ConvertEndExecute(object oParameter)
        {
            // CancelAsync only raises CancellationPending; the run ends as cancelled only if
            // DoWork checks that flag and sets e.Cancel.
            if (this.m_oConvertWorker.IsBusy == true)
            {
                this.m_oConvertWorker.CancelAsync();
            }
        }

        #endregion

        #region Commands

        protected override void CommandInitialize()
        {
            // The base commands are created first, then the four conversion commands are added to
            // the same Commands list.
            base.CommandInitialize();

            // Each command is keyed to StatusChangedCommandProperty, the same key that
            // ConvertWorker_RunWorkerCompleted passes to UpdateCommands after a run.
            this.OptionCommand = new RibbonCommand(OptionExecute, OptionCanExecute, FileSearchBase.StatusChangedCommandProperty);
            this.Commands.Add(this.OptionCommand);
			this.AplExitCommand = new RibbonCommand(AplExitExecute, AplExitCanExecute, FileSearchBase.StatusChangedCommandProperty);
            this.Commands.Add(this.AplExitCommand);

            this.ConvertStartCommand = new RibbonCommand(ConvertStartExecute, ConvertStartCanExecute, FileSearchBase.StatusChangedCommandProperty);
            this.Commands.Add(this.ConvertStartCommand);
            this.ConvertEndCommand = new RibbonCommand(ConvertEndExecute, ConvertEndCanExecute, FileSearchBase.StatusChangedCommandProperty);
            this.Commands.Add(this.ConvertEndCommand);
        }

        #endregion

        #endregion

        #region Worker

        protected override void SearchWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            base.SearchWorker_RunWorkerCompleted(sender, e);
        }

        protected abstract void ConvertWorker_ProgressChanged(object sender, ProgressChangedEventArgs e);

        protected abstract void ConvertWorker_DoWork(object sender, DoWorkEventArgs e);
        protected virtual void ConvertWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled run and a run whose DoWork threw both end as CancelConvert. For example,
            // an exception in DoWork leaves e.Error set, so Status becomes CancelConvert rather
            // than AfterConvert.
            if (e.Cancelled || e.Error != null)
            {
                this.Status = App.EnumStatus.CancelConvert;
            }
            else
            {
                this.Status = App.EnumStatus.AfterConvert;
            }

            // Runs after Status is set, so the command CanExecute checks see the final status.
            this.UpdateCommands(FileSearchBase.StatusChangedCommandProperty);
        }

        #endregion

    }
}
