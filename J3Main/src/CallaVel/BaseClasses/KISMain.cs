/*
 * Creates one hidden ActiveX agent control on a WinForms host's UI thread. It keeps that control,
 * with a runner built around it, in public static fields for other code to share. Init reroutes
 * itself onto the host's thread when needed, and the lock with the null check turns every call
 * after the first into a no-op.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using J3Main.BaseClasses.KIS.KISReader;

namespace CallaVel.BaseClasses
{
    /// <summary>
    /// KIS를 WinForms UI Thread에서 1회만 생성하고,
    /// WPF/서비스/리더에서 동일 인스턴스를 공유하는 헬퍼.
    /// </summary>
    public static class KISMain
    {
        /// <summary>
        /// Null until Init finishes; readers must not use it before then.
        /// </summary>
        public static AxKisPosAgentLib.AxKisPosAgent kisAgent;
        public static KisAgentRunner kisRunner;

        /// <summary>
        /// Guards the check-and-create step so that only one agent is ever built.
        /// </summary>
        private static readonly object _sync = new object();

        // 필요 시 엔드포인트 저장용(선택)
        public static readonly string KISAgentIP = "127.0.0.1";
        public static readonly short KISAgentPort = 1515;

        public static void Init(System.Windows.Forms.Control host)
        {
            if (host == null) throw new ArgumentNullException("host");
            if (host.IsDisposed) throw new ObjectDisposedException(host.Name);

            // ActiveX controls must be created on the thread that owns the host. Invoke runs Init
            // there and blocks until it returns.
            if (host.InvokeRequired)
            {
                host.Invoke(new Action(() => Init(host)));
                return;
            }

            lock (_sync)
            {
                if (kisAgent != null) return;
                // Forces the host's handle to exist so the agent can be sited in it.
                if (!host.IsHandleCreated) host.CreateControl();

                kisAgent = new AxKisPosAgentLib.AxKisPosAgent();
                ((ISupportInitialize)kisAgent).BeginInit();
                // The agent is hidden, 1x1 and far off-screen, so it serves only to host the
                // component.
                kisAgent.Visible = false;
                kisAgent.Left = -10000;
                kisAgent.Top = -10000;
                kisAgent.Width = 1;
                kisAgent.Height = 1;

                // The control is added to the host before EndInit, so it has a container when
                // initialisation completes; CreateControl then creates its handle.
                host.Controls.Add(kisAgent);
                ((ISupportInitialize)kisAgent).EndInit();
                kisAgent.CreateControl();

                kisRunner = new KisAgentRunner(kisAgent);
            }
        }
    }
}
