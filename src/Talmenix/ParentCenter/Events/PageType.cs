namespace Talmenix.ParentCenter.Events {
	//记录页面类型
	public enum PageType
	{
		/// <summary>
		/// Navigation opens this kind as a new page, unlike a message box.
		/// </summary>
		NewPage,		//新页面
		MessageBox		//消息盒子
	}
}
