/*
 * Takes a snapshot of the region outlined by a finished selection and flashes the canvas during
 * it. CompleteCreation copies the points on a background task and starts the snapshot taker. The
 * taker's start and end events set and clear the interaction's flash flags on the main thread and
 * refresh the canvas each time. When no document is active, both events do nothing.
 */
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Util;
using Mirilix.Framework.Views;
using Mirilix.PDF;
using Mirilix.PDF.Annotations;
using PlatformCommon;
using PlatformCommon.Input.Snapshot;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace Mac.Common
{
	public class SelectSnapshotPolicyMac : ISelectSnapshotPolicy
	{
		private SnapShotTaker m_oSnapshotTaker;
		private SelectSnapshot m_oInteraction;

		public SelectSnapshotPolicyMac(SelectSnapshot pInteraction)
		{
			m_oInteraction = pInteraction;

			m_oSnapshotTaker = new SnapShotTaker ();
			m_oSnapshotTaker.OnSnapShotStart += HandleOnSnapShotStart;
			m_oSnapshotTaker.OnSnapShotEnd += HandleOnSnapShotEnd;
		}

		void HandleOnSnapShotEnd ()
		{
			if (AApplicationBase.Core.ActiveDocumentContext != null) {
				// Polls every 200 ms until the flash has been drawn once, so clearing it does not
				// remove the flash before it ever appeared.
				while (!m_oInteraction.FlashDrawn) {
					Thread.Sleep (200);
				}
				MainThreadInvoker.ExecuteOnMainThread (() => {
					m_oInteraction.DrawFlash = false;
					m_oInteraction.FlashDrawn = false;
					AApplicationBase.Core.ActiveDocumentContext
						.DocumentCanvas.Refresh ();
				});
			}
		}

		void HandleOnSnapShotStart ()
		{
			if (AApplicationBase.Core.ActiveDocumentContext != null) {
				MainThreadInvoker.ExecuteOnMainThread (() => {
					m_oInteraction.DrawFlash = true;
					AApplicationBase.Core.ActiveDocumentContext
						.DocumentCanvas.Refresh ();
				});
			}
		}

		public void CompleteCreation (List<PolyPointItem> pPDFPoints)
		{
			// Pass off as Task to not lock up the app.
			Task.Factory.StartNew (() => {
				var lPointList = new List<BBPointF> ();

				foreach (var p in pPDFPoints) {
					lPointList.Add (p.Point);
				}

				m_oSnapshotTaker.TakeSnapShot (lPointList);
			});
		}
	}
}
