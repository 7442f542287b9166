/*
 * Holds fixed picture-folder and thumbnail-size settings in static fields, which the static
 * constructor fills through Load before any property is first read.
 */
using PRINENOR.Modules.DevTemplate.Core;

namespace PRINENOR.Modules.DevTemplate.Core.Config
{
	/// <summary>
	/// SystemConfig Summary.
	/// </summary>
	public class SystemConfig
	{
        //files
        private static bool isLoaded;
        private static string _Resource_Fitting_Pic_Folder;
        private static int _Fitting_Thumpic_Width;
        private static int _Fitting_Thumpic_Height;

		/// <summary>
		/// construct function
		/// </summary>
		static SystemConfig()
		{
			// isLoaded starts false, so this branch always runs once when the type is initialised.
			if (!isLoaded)
			{
				Load();
			}
		}

		/// <summary>
		/// load the config
		/// </summary>
		public static void Load()
		{
            // {0} is a format placeholder, so string.Format with 7 gives
            // /Resources/Fitting/7/Pics.
            _Resource_Fitting_Pic_Folder             = "/Resources/Fitting/{0}/Pics";
            _Fitting_Thumpic_Width                           = 128;
            _Fitting_Thumpic_Height                         = 100;
            
			// Calling the public Load again later just reassigns the same constants.
			isLoaded = true;
		}

		public static string Resource_Fitting_Pic_Folder { get { return _Resource_Fitting_Pic_Folder; } }
		public static int Fitting_Thumpic_Width { get { return _Fitting_Thumpic_Width; } }
		public static int Fitting_Thumpic_Height { get { return _Fitting_Thumpic_Height; } }
	}
}
