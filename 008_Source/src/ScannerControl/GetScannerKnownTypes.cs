using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Utilities.Extensions;

namespace ScannerControl
{
	/// <summary>
	/// This class returns the known types of the scanner assembly.
	/// </summary>
	public static class GetScannerKnownTypes
	{
		#region Methods

		/// <summary>
		/// Gets the laser scanner types.
		/// </summary>
		/// <returns>Enumeration of types.</returns>
		public static IEnumerable<Type> GetLaserScannerTypes ()
		{
			return Assembly.GetExecutingAssembly ().GetLoadableTypes ().Where (tp => tp.GetInterfaces ().Contains (typeof (ILaserScanner)));
		}

		/// <summary>
		/// Gets the 3D scanner types.
		/// </summary>
		/// <returns>Enumeration of types.</returns>
		public static IEnumerable<Type> Get3DScannerTypes ()
		{
			return Assembly.GetExecutingAssembly ().GetLoadableTypes ().Where (tp => tp.GetInterfaces ().Contains (typeof (I3DScanner)));
		}

		/// <summary>
		/// Gets the profile scanner types.
		/// </summary>
		/// <returns>Enumeration of types.</returns>
		public static IEnumerable<Type> GetProfileScannerTypes ()
		{
			return Assembly.GetExecutingAssembly ().GetLoadableTypes ().Where (tp => tp.GetInterfaces ().Contains (typeof (IProfileScanner)));
		}
		
		/// <summary>
		/// Gets the differential fov types.
		/// </summary>
		/// <returns>Gets the differential fov types enumeration</returns>
		public static IEnumerable<Type> GetDifferentialFovTypes ()
		{
			return Assembly.GetExecutingAssembly ().GetLoadableTypes ().Where (tp => tp.GetInterfaces ().Contains (typeof (IDifferentialFieldOfView)));
		}

		/// <summary>
		/// Gets the profile fov types.
		/// </summary>
		/// <returns>Gets the profile fov types enumeration</returns>
		public static IEnumerable<Type> GetProfileFovTypes ()
		{
			return Assembly.GetExecutingAssembly ().GetLoadableTypes ().Where (tp => tp.GetInterfaces ().Contains (typeof (IProfileFieldOfView)));
		}
		#endregion 
	}
}
