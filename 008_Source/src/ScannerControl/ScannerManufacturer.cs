using System;
using System.Collections.Generic;
using MathsLib;
using PointsLib;

namespace ScannerControl
{
	/// <summary>
	/// This represents a specific supported scanner manufacturer and its models.
	/// </summary>
	public class ScannerManufacturer
	{
		/// <summary>
		/// Only the name is held. Models asks ScannerFactory on every read, so the list follows the
		/// factory's current state.
		/// </summary>
		private readonly string _manufacturer;

		/// <summary>
		/// Gets the manufacturer.
		/// </summary>
		/// <value>The manufacturer.</value>
		public string Manufacturer { get { return _manufacturer; } }

		/// <summary>
		/// Gets the models.
		/// </summary>
		/// <value>The models.</value>
		public IEnumerable<string> Models { get { return ScannerFactory.GetModelsForManufacturer ( _manufacturer ); } }

		/// <summary>
		/// Initializes a new instance of the <see cref="ScannerManufacturer"/> class.
		/// </summary>
		/// <param name="manufacturer">The manufacturer.</param>
		public ScannerManufacturer ( string manufacturer )
		{
			// A null name is rejected, but an empty string is accepted.
			if ( manufacturer == null )
			{
				throw new ArgumentNullException ( "manufacturer" );
			}
			_manufacturer = manufacturer;
		}
	}
}
