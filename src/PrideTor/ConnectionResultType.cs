/*
 * Connection outcomes: Sucsess is 0 and the Failure_ values follow it in order.
 */
using UnityEngine;

namespace PrideTor{
	public enum ConnectionResultType{
		Sucsess = 0,
		Failure_WWW,
		Failure_analysis,
		Failure_conversion,
		Failure_NodeError,
		Failure_NotFound_NodeHead,
		Failure_NotFound_NodeData,
	};
}
