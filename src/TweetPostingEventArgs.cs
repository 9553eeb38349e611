/*
 * Carries the tweet text from the Send button to subscribers.
 */
using System;

public class TweetPostingEventArgs : EventArgs {
		
		public string mPostMsg = string.Empty;

		public TweetPostingEventArgs(string postMsg) {
				mPostMsg = postMsg;
		}
}
