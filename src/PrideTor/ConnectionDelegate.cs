/*
 * Callback signatures for a success and a failure, each receiving a ResponseData.
 */
using UnityEngine;

namespace PrideTor{
	public delegate void ConnectionSuccessDelegate(ResponseData someResponse);		//成功
	public delegate void ConnectionFailureDelegate(ResponseData someResponse);		//失敗
	
}
