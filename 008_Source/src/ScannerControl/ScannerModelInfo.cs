using System;
using System.Runtime.Serialization;

namespace ScannerControl
{
	/// <summary>
	/// Encapsulated the manufacturer and name of a given scanner.
	/// </summary>
	[DataContract]
	public sealed class ScannerModelInfo : IComparable
	{
		/// <summary>
		/// Data contract deserialization does not run the constructor, so its null checks do not
		/// cover deserialized instances.
		/// </summary>
		[DataMember(Name="Manufacturer")]
		private string _manufacturer;
		[DataMember(Name="Model")]
		private string _model;

		public string Manufacturer { get { return _manufacturer; } }
		public string Model { get { return _model; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="ScannerModelInfo"/> class with the specified manufacturer ane model name.
		/// </summary>
		/// <param name="manufacturer">The manufacturer.</param>
		/// <param name="name">The name.</param>
		public ScannerModelInfo ( string manufacturer, string name )
		{
			if ( manufacturer == null )
			{
				throw new ArgumentNullException ( "manufacturer" );
			}
			if ( name == null )
			{
				throw new ArgumentNullException ( "name" );
			}
			_manufacturer = manufacturer;
			_model = name;
		}

		public override bool Equals ( object obj )
		{
			if ( obj is ScannerModelInfo )
			{
				ScannerModelInfo other = (ScannerModelInfo)obj;
				// Both parts compare case-insensitively by invariant lowercasing, so "Acme"/"X1"
				// equals "ACME"/"x1".
				if ( other.Manufacturer.ToLowerInvariant () == Manufacturer.ToLowerInvariant () && other.Model.ToLowerInvariant () == Model.ToLowerInvariant () )
				{
					return true;
				}
			}
			return false;
		}

		public override int GetHashCode ()
		{
			// This hashes the same lowercased strings that Equals compares, so instances equal
			// under Equals hash alike.
			return ( ( 13 * 7 ) + _manufacturer.ToLowerInvariant ().GetHashCode () ) * 7 + _model.ToLowerInvariant ().GetHashCode ();
		}

		#region IComparable Members

		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// </summary>
		/// <param name="obj">An object to compare with this instance.</param>
		/// <returns>
		/// A 32-bit signed integer that indicates the relative order of the objects be compared. 
		///The return value has these meanings: Value Meaning Less than zero This instance is less than obj.
		/// Zero This instance is equal to obj. Greater than zero This instance is greater than obj.
		/// </returns>
		/// <exception cref="T:System.ArgumentException"><paramref name="obj"/> is not the same type as this instance.</exception>
		public int CompareTo ( object obj )
		{
			ScannerModelInfo comparer = obj as ScannerModelInfo;
			if ( comparer == null )
			{
				throw new ArgumentException ( "Must be of type ScannerModelInfo", "obj" );
			}
			// Orders by the lowercased concatenation, which loses the split between manufacturer
			// and model: "ab"/"c" and "a"/"bc" compare as 0 though Equals is false.
			return ( this.Manufacturer.ToLowerInvariant () + this.Model.ToLowerInvariant () ).CompareTo ( comparer.Manufacturer.ToLowerInvariant () + comparer.Model.ToLowerInvariant () );
		}
		#endregion
	}
}
