// Stand-ins for Unity Ads, Android's Java bridge and the store's billing. Ads print that they were shown and
// answer Advertisement.result (Finished unless a test sets it); Android objects print and record each call;
// billing always answers unpaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions {
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement {
		public static ShowResult result = ShowResult.Finished;
		public static int shown;
		public static void Show (string placementId = "video", ShowOptions options = null) {
			shown++;
			Console.WriteLine ("[ad shown] " + placementId + " -> " + result);
			// This answers at once inside Show with the static result, where Unity Ads calls back
			// only once the ad closes.
			if (options != null && options.resultCallback != null)
				options.resultCallback (result);
		}
	}
}

namespace UnityEngine {
	public class AndroidJavaObject {
		public static List<string> calls = new List<string> ();
		protected string className;
		public AndroidJavaObject (string className, params object[] args) { this.className = className; }
		void record (string call) {
			calls.Add (call);
			Console.WriteLine ("[android] " + call);
		}
		public T Call<T> (string methodName, params object[] args) {
			Call (methodName, args);
			// This answers default(T), where Android returns the Java method's result.
			return default (T);
		}
		public void Call (string methodName, params object[] args) { record (className + "." + methodName + "(" + string.Join (", ", args) + ")"); }
		public override string ToString () { return className; }
		public T GetStatic<T> (string fieldName) {
			if (typeof (T) == typeof (string))
				return (T)(object)fieldName;
			return (T)(object)new AndroidJavaObject (className + "." + fieldName);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass (string className) : base (className) {}
	}
}

namespace UnityEngine.Purchasing {
	public static class Store {
		public static void Buy (string productId, Action<string> onComplete, Action<string> onFailed) {
			Console.WriteLine ("[billing] " + productId + ": not paid");
			onFailed (productId);
		}
	}
}
