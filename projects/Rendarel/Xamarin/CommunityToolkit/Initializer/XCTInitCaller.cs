namespace Xamarin.CommunityToolkit.Initializer
{
	internal sealed class XCTInitCaller
	{
		/// <summary>
		/// Init here
		/// </summary>
		public void CallInit() 
		{
			// Sole effect of this class: starts the community toolkit when called.
			Xamarin.CommunityToolkit.Helpers.XCT.Init();
		}
	}
}
