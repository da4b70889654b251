namespace GraphicsEngine
{
	/// <summary>
	/// The animations of a page, as Module1.GetEventTypeName names them.
	/// </summary>
	public enum GraphicsEventType
	{
		PageStatic,
		PageEnter,
		PageSwitch1,
		PageSwitch2,
		PageSwitch3,
		PageSwitch4,
		PageSwitch5,
		PageSwitch6,
		PageSwitch7,
		PageSwitch8,
		PageSwitch9,
		PageSwitch10,
		PageLeave,
		PageEnterCustom,
		PageLeaveCustom,
		ContinueAnim
	}
}
