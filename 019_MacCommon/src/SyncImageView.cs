/*
 * Image view in a ProjectFileCell's sync slot that reports its own hover state to that cell.
 * Entering or leaving sets the cell's MouseIsOverSyncImage and makes the cell rebuild its sync
 * icon. Click later reads that flag to decide whether a click toggles sync. The tracking area
 * covers the visible rect and is added once, in UpdateTrackingAreas.
 */
using System;
using CoreGraphics;
using AppKit;
using Foundation;
using ObjCRuntime;
using Mac.Common;

namespace Mac.Common
{
	public class SyncImageView : NSImageView
	{
		private NSTrackingArea _trackingArea;

	    public SyncImageView (ProjectFileCell pFileCell)
		{
		    Target = this;
			FileCell = pFileCell;
			_trackingArea = new NSTrackingArea(CGRect.Empty, (NSTrackingAreaOptions.MouseEnteredAndExited | NSTrackingAreaOptions.ActiveAlways | NSTrackingAreaOptions.InVisibleRect), this, null);
		}
        
        public ProjectFileCell FileCell {get; set;}

		#region Event Handlers
		public override void MouseEntered (NSEvent theEvent)
		{
		    base.MouseEntered (theEvent);

			FileCell.MouseIsOverSyncImage = true;
			FileCell.UpdateSyncIcon();
        }

		public override void MouseExited (NSEvent theEvent)
		{
			base.MouseExited (theEvent);

			FileCell.MouseIsOverSyncImage = false;
			FileCell.UpdateSyncIcon();
		}
        #endregion
        
        public override void UpdateTrackingAreas()
        {
	        base.UpdateTrackingAreas();
	        if (Array.IndexOf (TrackingAreas(), _trackingArea) == -1) 
	        {
	            AddTrackingArea(_trackingArea);
	        }
	    }
	}
}
