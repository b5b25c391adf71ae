/*
 * Plays a multi-frame System.Drawing bitmap inside a WPF Image by turning each time frame into a
 * WPF BitmapSource and swapping Source on a schedule. Setting AnimatedBitmap stops any running
 * animation, rebuilds the frame and delay arrays, and starts again. Timing combines a
 * DispatcherTimer with Environment.TickCount. OnFrameChanged stops the timer and queues
 * ChangeSource at Render priority. ChangeSource either re-arms the timer for what is left of the
 * current frame's delay or moves to the next frame. The frame index, last tick and animating flag
 * are shared by these steps on the dispatcher thread.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Drawing;
using System.Drawing.Imaging;

namespace TELRIVIA.MLV5.Controls
{
    public class AnimatedImage : System.Windows.Controls.Image
    {
        /// <summary>
        /// Index into m_oBitmapSources and m_oDelayTime of the frame on screen; it wraps modulo the
        /// frame count.
        /// </summary>
        private int m_nCurrentFrame;
        private BitmapSource[]   m_oBitmapSources;
        private bool m_bIsAnimating;
        private DispatcherTimer m_oTimer;
        /// <summary>
        /// TickCount recorded when the current frame was shown; GetDelay measures elapsed time from
        /// it.
        /// </summary>
        private int m_nLastTickCount;
        /// <summary>
        /// Display time of each frame in milliseconds. It is null when the bitmap has no usable
        /// delay data, and ChangeSource then advances a frame on every queued pass without waiting.
        /// </summary>
        private int[] m_oDelayTime;

        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap creates for each frame.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);

        /// <summary>
        /// Defaults to null; every change runs OnAnimatedBitmapChanged, which reloads all frames.
        /// </summary>
        public static readonly DependencyProperty AnimatedBitmapProperty =
            DependencyProperty.Register("AnimatedBitmap",
                                        typeof(System.Drawing.Bitmap),
                                        typeof(AnimatedImage),
                                        new FrameworkPropertyMetadata(null,
                                                                      new PropertyChangedCallback(OnAnimatedBitmapChanged)));

		// コンストラクタ
        static AnimatedImage()
        {
			DefaultStyleKeyProperty.OverrideMetadata(typeof(AnimatedImage), new FrameworkPropertyMetadata(typeof(AnimatedImage)));
        }

		// プロパティ
        public bool IsAnimating
        {
            get { return m_bIsAnimating; }
        }
        public Bitmap AnimatedBitmap
        {
            get { return GetValue(AnimatedBitmapProperty) as System.Drawing.Bitmap; }
            set { SetValue(AnimatedBitmapProperty, value); }
        }

		// パブリックメソッド
        public void StartAnimate()
        {
            // Does nothing when already animating. The timer and its Tick handler are created only
            // once, so repeated starts never attach the handler twice. It restarts at frame 0 and
            // records the current tick.
            if (m_bIsAnimating == false)
            {
                if (m_oTimer == null)
                {
                    this.m_oTimer = new DispatcherTimer(DispatcherPriority.Normal);
                    this.m_oTimer.Tick += new EventHandler(OnFrameChanged);
                }
                this.m_bIsAnimating = true;
                this.m_nLastTickCount = Environment.TickCount;

                if ((m_oBitmapSources != null) && (m_oBitmapSources.Length >= 1))
                {
                    m_nCurrentFrame = 0;
					Source = m_oBitmapSources[m_nCurrentFrame];
                }
                // Elapsed time is near zero here, so with delay data the first ChangeSource arms
                // the timer for frame 0's full delay.
                OnFrameChanged(null, null);
            }
        }
        public void StopAnimate()
        {
            // Keeps the frames and index. A ChangeSource already queued by BeginInvoke sees the
            // flag false and does nothing.
            if (m_bIsAnimating == true)
            {
                if (this.m_oTimer != null)
                {
                    this.m_oTimer.Stop();
                }
                this.m_bIsAnimating = false;
            }
        }

		#region プライベートメソッド
		private void UpdateAnimatedBitmap()
        {
			// A null bitmap stops playback and drops the frames, so Source keeps whatever it last
			// showed.
			if (this.AnimatedBitmap == null)
            {
                this.StopAnimate();
                m_nCurrentFrame = 0;
                m_oBitmapSources = null;
                return;
            }

            int nFrameCount = this.AnimatedBitmap.GetFrameCount(FrameDimension.Time);

            PropertyItem oPropertyItem = null;
            try
            {
                // Delays are used only when this property holds four bytes per frame, for example
                // 12 bytes for 3 frames. A missing property throws ArgumentException and is
                // handled like a wrong length.
                oPropertyItem = this.AnimatedBitmap.GetPropertyItem(0x5100);
                if (oPropertyItem.Value.Length != nFrameCount * sizeof(int))
                {
                    oPropertyItem = null;
                }
            }
            catch (ArgumentException)
            {
                oPropertyItem = null;
            }

            m_nCurrentFrame = 0;
            m_oDelayTime = null;
            if (nFrameCount > 0)
            {
                if (oPropertyItem != null)
                {
                    m_oDelayTime = new int[nFrameCount];
                }

                m_oBitmapSources = new System.Windows.Media.Imaging.BitmapSource[nFrameCount];
                IntPtr hHBitmapFrame = IntPtr.Zero;
                for (int i = 0; i < nFrameCount; i++)
                {
                    // Switches which frame the shared bitmap presents; the copy made next captures
                    // that frame.
                    this.AnimatedBitmap.SelectActiveFrame(FrameDimension.Time, i);

                    Bitmap oBitmapFrame = new Bitmap(this.AnimatedBitmap);

                    hHBitmapFrame = oBitmapFrame.GetHbitmap();
                    m_oBitmapSources[i] = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hHBitmapFrame, IntPtr.Zero,
                                                                                                        Int32Rect.Empty,
                                                                                                        BitmapSizeOptions.FromEmptyOptions());
                    // The handle and the frame copy are released each time through the loop before
                    // the next frame is taken.
                    DeleteObject(hHBitmapFrame);
                    oBitmapFrame.Dispose();

                    if (m_oDelayTime != null)
                    {
                        // The raw value times ten is used as milliseconds, so 5 becomes 50 ms;
                        // zero or negative becomes 100 ms.
                        m_oDelayTime[i] = BitConverter.ToInt32(oPropertyItem.Value, i * 4) * 10;
                        if (m_oDelayTime[i] <= 0) { m_oDelayTime[i] = 100; }
                    }
                }
                this.StartAnimate();
            }
        }
        /// <summary>
        /// Returns milliseconds elapsed since nLastTick. When the signed TickCount has passed
        /// Int32.MaxValue and turned negative, it adds the two distances instead. For example, last
        /// = MaxValue−10 and now = MinValue+5 gives 10 + 5 = 15.
        /// </summary>
        private int GetDelay(int nLastTick)
        {
            int nTick = Environment.TickCount;
            if ((nTick < 0) && (nLastTick >= 0))
            {
                return Math.Abs(Int32.MaxValue - nLastTick) + Math.Abs(Int32.MinValue - nTick);
            }
            else
            {
                return Math.Abs(nTick - nLastTick);
            }
        }
        private void ChangeSource()
        {
            // If less than the current frame's delay has passed, the timer is re-armed for the
            // remainder: delay 100 ms and elapsed 30 ms give 70 ms.
            if (m_bIsAnimating == true && m_oBitmapSources != null)
            {
                int nTimeByTick = GetDelay(m_nLastTickCount);
                if ((m_oDelayTime != null) && (nTimeByTick < m_oDelayTime[this.m_nCurrentFrame]))
                {
                    if (this.m_oTimer != null)
                    {
                        this.m_oTimer.Stop();
                        this.m_oTimer.Interval = new TimeSpan(0, 0, 0, 0, this.m_oDelayTime[this.m_nCurrentFrame] - nTimeByTick);
                        this.m_oTimer.Start();
                    }
                }
                else
                {
                    this.m_nCurrentFrame++;
                    this.m_nCurrentFrame %= this.m_oBitmapSources.Length;
					Source = m_oBitmapSources[m_nCurrentFrame];

                    // The previous tick is kept so that the time since the prior frame can be
                    // compared with the new frame's delay. A prior frame shown 100 ms ago and a
                    // new delay of 150 ms arm the timer for 50 ms.
                    int nLastTickCount = this.m_nLastTickCount;
                    this.m_nLastTickCount = Environment.TickCount;
                    // Once the bitmap has been cleared, no further pass is scheduled.
                    if (this.AnimatedBitmap != null)
                    {
                        if (m_oDelayTime != null)
                        {
                            nTimeByTick = GetDelay(nLastTickCount);
                            if (nTimeByTick < m_oDelayTime[this.m_nCurrentFrame])
                            {
                                if (this.m_oTimer != null)
                                {
                                    this.m_oTimer.Stop();
                                    this.m_oTimer.Interval = new TimeSpan(0, 0, 0, 0, this.m_oDelayTime[this.m_nCurrentFrame] - nTimeByTick);
                                    this.m_oTimer.Start();

                                    return;
                                }
                            }
                        }
                        // Without delay data, or once the delay has already elapsed, another pass
                        // is queued at once.
                        this.OnFrameChanged(null, null);
                    }
                }
            }
        }
		#endregion

		// 内部デリゲート
		private delegate void VoidDelegate();

		#region イベントハンドラ
		private static void OnAnimatedBitmapChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            AnimatedImage animatedImage = obj as AnimatedImage;
            // The animation stops before the arrays are rebuilt, so the old timer cannot fire
            // midway.
            animatedImage.StopAnimate();
            animatedImage.UpdateAnimatedBitmap();
        }
        private void OnFrameChanged(object o, EventArgs e)
        {
            // Called both by timer ticks and directly with nulls. Stopping the timer makes each
            // arming fire once; ChangeSource decides whether to start it again.
            if (this.m_oTimer != null)
            {
                this.m_oTimer.Stop();
            }

            // The frame change runs later through the dispatcher queue at Render priority, not
            // inside the caller.
            this.Dispatcher.BeginInvoke(
                System.Windows.Threading.DispatcherPriority.Render,
                (VoidDelegate)delegate() 
                {
                    this.ChangeSource();
                });
        }
        #endregion
    }
}
