// Copied from NordaLio.MusicServer.Appli.McWLANSearch/src/Appli/McWLANSearch/MnControl/Lib/MnAnimation.cs, namespace renamed.
// Copied from NordaLio.MusicServer.Appli.MCIcfSetting/src/MnControl/Lib/MnAnimation.cs, namespace renamed.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace NordaLio.MusicServer.Appli.McAutolink.MnControl.Lib
{
    /// <summary>
    /// 名称：MnAnimation
    /// 概要：アニメーション用クラス
    /// 説明：アニメーション用クラス
    /// </summary>
    public class MnAnimation : System.ComponentModel.Component
    {
        /// <summary>
        /// Timer interval in milliseconds. A frame advances on measured wall-clock time rather than
        /// on tick count, so this value only sets how closely a frame's delay is met; a frame can
        /// run up to about one interval longer than its delay.
        /// </summary>
        private const int AnimUpdateTime = 30;
        /// <summary>
        /// Frame table. Each node gives the top-left corner of that frame's cell in SrcImage and
        /// how many milliseconds the frame stays. Start reads element 0 whenever this is not null,
        /// so a non-null table needs at least one node.
        /// </summary>
        public MnAnimationNode[] animData;

        /// <summary>
        /// Created inside the components container, so components.Dispose in Dispose also disposes
        /// this timer.
        /// </summary>
        private System.Windows.Forms.Timer AnimTimer;

        /// <summary>
        /// Time of the previous tick, or of Start. Each tick adds the time since then to FrameTime.
        /// </summary>
        private System.DateTime prevTime;

        /// <summary>
        /// 名称：MnAnimationNode
        /// 概要：アニメーション用クラス
        /// 説明：アニメーション用クラス
        /// </summary>
        public class MnAnimationNode
        {
            /// <summary>
            /// X座標
            /// </summary>
            public int x;
            /// <summary>
            /// Y座標
            /// </summary>
            public int y;
            /// <summary>
            /// 表示時間（ミリ秒）
            /// </summary>
            public int delay;
            /// <summary>
            /// MnAnimationNode
            /// </summary>
            /// <param name="ax">X座標</param>
            /// <param name="ay">Y座標</param>
            /// <param name="d">表示時間（ミリ秒）</param>
            public MnAnimationNode(int ax, int ay, int d)
            {
                this.x = ax; this.y = ay; this.delay = d;
            }
        }
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// MnAnimation
        /// </summary>
        /// <param name="img">アニメーションの画像</param>
        /// <param name="anim">各フレームの設定配列</param>
        /// <param name="aw">1フレームの大きさ（横）</param>
        /// <param name="ah">1フレームの大きさ（縦）</param>
        public MnAnimation(Image img, MnAnimationNode[] anim, int aw, int ah)
                : base()
        {
            SrcImage = img;
            animData = anim;
            // Only the width and height of one frame are fixed here. X and Y stay 0 until Start,
            // so Draw before Start shows the top-left cell of the image.
            PRect = new Rectangle(0, 0, aw, ah);

            components = new System.ComponentModel.Container();
            // A Windows Forms timer raises Tick on the UI thread. AnimTimer_Tick and Draw
            // therefore share PRect and Frame without locking.
            AnimTimer = new Timer(this.components);
            AnimTimer.Interval = AnimUpdateTime;
            AnimTimer.Tick += new EventHandler(AnimTimer_Tick);
        }
        /// <summary>
        /// データ破棄
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                // The timer is stopped before the container disposes it, so no Tick runs against a
                // disposed component.
                Stop();
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// 再生位置に表示
        /// </summary>
        /// <param name="g">描く先</param>
        /// <param name="x">座標X</param>
        /// <param name="y">座標Y</param>
        public void Draw(Graphics g, int x, int y)
        {
            if (SrcImage != null)
            {
                // Copies only the current frame's cell, Rect in source pixels, to (x, y) at its
                // natural size. A null SrcImage draws nothing.
                g.DrawImage(SrcImage, x, y, this.Rect, System.Drawing.GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// 再生をスターとする
        /// </summary>
        /// <param name="loop">ループさせるかどうか</param>
        public void Start(bool loop)
        {
            // A null table makes Start do nothing. Otherwise playback resets to frame 0 and
            // AnimationChange fires once, so listeners can show the first frame before any tick.
            if (animData != null)
            {
                this.Loop = loop;
                PRect.X = animData[0].x;
                PRect.Y = animData[0].y;
                Frame = 0;
                FrameTime = 0;
                OnAnimChange(new System.EventArgs());
                // prevTime is reset here so the first tick measures from Start and not from the
                // end of an earlier run.
                prevTime = System.DateTime.Now;
                AnimTimer.Start();
            }
        }
        /// <summary>
        /// 再生をストップする
        /// </summary>
        public void Stop()
        {
            if (AnimTimer != null)
            {
                AnimTimer.Stop();
            }
        }
        /// <summary>
        /// Each tick adds the elapsed milliseconds and advances at most one frame. The overshoot is
        /// dropped when FrameTime resets to 0. For example, with a delay of 100 and ticks every 30
        /// ms, FrameTime goes 30, 60, 90, 120, and only at 120 does the frame change. The test is
        /// strictly greater, so a FrameTime of exactly 100 does not advance.
        /// </summary>
        private void AnimTimer_Tick(object sender, System.EventArgs e)
        {
            DateTime now = DateTime.Now;
            TimeSpan d = now - prevTime;

            FrameTime += (int)d.TotalMilliseconds;
            prevTime = now;

            if (FrameTime > animData[Frame].delay)
            {
                Frame++;
                FrameTime = 0;
                // When the last frame expires, looping wraps to frame 0. Otherwise the timer stops
                // and Frame is left equal to animData.Length; Rect keeps the last frame and no
                // AnimationChange is raised.
                if (Frame >= animData.Length)
                {
                    //ループしなければストップする
                    if (Loop)
                    {
                        Frame = 0;
                    }
                    else
                    {
                        AnimTimer.Stop();
                        return;
                    }
                }
                // Rect is moved to the new frame's cell before listeners are told, so a redraw in
                // the handler shows the new frame.
                PRect.X = animData[Frame].x;
                PRect.Y = animData[Frame].y;
                OnAnimChange(new System.EventArgs());
            }
        }

        #region プロパティー
        /// <summary>
        /// Source rectangle of the current frame. The Rect setter replaces the whole rectangle,
        /// including the frame size set by the constructor.
        /// </summary>
        private Rectangle PRect;
        public Rectangle Rect
        {
            set
            {
                PRect = value;
            }
            get
            {
                return PRect;
            }
        }

        private Image PSrcImage;
        public Image SrcImage
        {
            set
            {
                PSrcImage = value;
            }
            get
            {
                return PSrcImage;
            }
        }

        /// <summary>
        /// Each read calls CMNImageNode.CreateClipImage with the current SrcImage and Rect. Nothing
        /// is cached here.
        /// </summary>
        public Image CurrentImage
        {
            get
            {
                return CMNImageNode.CreateClipImage(SrcImage, Rect);
            }
        }

        private bool PLoop;
        public bool Loop
        {
            set
            {
                PLoop = value;
            }
            get
            {
                return PLoop;
            }
        }
        /// <summary>
        /// Index into animData of the frame on show. It ends at animData.Length after a non-looping
        /// run stops.
        /// </summary>
        private int PFrame;
        public int Frame
        {
            set
            {
                PFrame = value;
            }
            get
            {
                return PFrame;
            }
        }
        /// <summary>
        /// Milliseconds spent so far in the current frame. It is compared with that frame's delay
        /// on every tick.
        /// </summary>
        private int PFrameTime;
        public int FrameTime
        {
            set
            {
                PFrameTime = value;
            }
            get
            {
                return PFrameTime;
            }
        }
        #endregion
        #region イベント
        public event System.EventHandler AnimationChange;
        /// <summary>
        /// Raised by Start and by each frame change, not when a non-looping run stops.
        /// </summary>
        protected void OnAnimChange(System.EventArgs e)
        {
            if (AnimationChange != null)
            {
                AnimationChange(this, e);
            }
        }
        #endregion
    }
}
