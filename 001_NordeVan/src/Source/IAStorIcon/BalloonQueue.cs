/*
 * Shows balloon tips on one NotifyIcon one at a time. Post displays a balloon at once when none is
 * current and otherwise queues it. Closing or clicking the current balloon shows the next queued
 * one. The lock on mQueue guards both the queue and mCurrentDisplayInfo. mLastMessage holds the
 * time the current balloon's display time expires.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace IAStorIcon
{
    public class BalloonQueue
    {
        private NotifyIcon mIcon;
        private BalloonInfo mCurrentDisplayInfo;
        private Queue<BalloonInfo> mQueue = new Queue<BalloonInfo>();
        private DateTime mLastMessage = DateTime.Now;

        public BalloonQueue(NotifyIcon icon)
        {
            // A null icon leaves mIcon null and DisplayTime at 0, so a later Post throws
            // NullReferenceException in displayBalloon.
            if (icon != null)
            {
                mIcon = icon;
                mIcon.BalloonTipClosed += new EventHandler(mIcon_BalloonTipClosed);
                // A click is handled the same way as a close: it advances to the next queued
                // balloon.
                mIcon.BalloonTipClicked += new EventHandler(mIcon_BalloonTipClosed);
                DisplayTime = 9000;
            }
        }

        private BalloonQueue()
        {

        }

        public int DisplayTime
        {
            get;
            set;
        }

        private void mIcon_BalloonTipClosed(object sender,EventArgs e)
        {
            lock (mQueue)
            {
                if (mQueue.Count > 0)
                    displayBalloon(mQueue.Dequeue());
                else
                    mCurrentDisplayInfo = null;
            }
        }

        public void Post(BalloonInfo info)
        {
            lock (mQueue)
            {
                if (mCurrentDisplayInfo == null)
                    displayBalloon(info);
                else
                {
                    mQueue.Enqueue(info);
                    // If the current balloon's time has passed, the oldest queued item is shown at
                    // once without waiting for a close event. For example, with DisplayTime 9000,
                    // a balloon shown at t and a Post at t+10s displays the head of the queue,
                    // which may be an earlier item and not the one just posted.
                    if (mLastMessage < DateTime.Now)
                        displayBalloon(mQueue.Dequeue());
                }
            }
        }

        private void displayBalloon(BalloonInfo info)
        {
            mCurrentDisplayInfo = info;
            mIcon.ShowBalloonTip(DisplayTime, info.Title, info.Description, info.Icon);
            mLastMessage = DateTime.Now.AddMilliseconds(DisplayTime);
                
        }

        /// <summary>
        /// Drops only the waiting balloons. The balloon on screen and mCurrentDisplayInfo are left
        /// unchanged.
        /// </summary>
        public void Flush()
        {
            lock (mQueue)
            {
                mQueue.Clear();
            }
        }
    }
}
