namespace SocketIO{
	/*!
	 * @enum	SocketIO.ModeState
	 * @brief	バトルモード
	 */
	public enum ModeState {
		/// <summary>
		/// StartUp is 0, so an unset ModeState reads as StartUp.
		/// </summary>
		StartUp,			//< 起動
		StandBy,			//< 待機
		Connect,			//< 通信
		TallyHo,			//< 速報
	};
}
