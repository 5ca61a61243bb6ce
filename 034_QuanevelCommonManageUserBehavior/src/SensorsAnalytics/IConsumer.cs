/*
 * Declares a sink that takes message dictionaries, flushes, and closes.
 */
using System;
using System.Collections.Generic;

namespace Quanevel.Common.ManageUserBehavior.SensorsAnalytics {
	public interface IConsumer {
		void Send(Dictionary<String, Object> message);
		void Flush();
		void Close();
	}
}
