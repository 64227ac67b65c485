/*
 * Finds, by reflection over the executing assembly, every loadable type that implements one of
 * three scanner state interfaces, with one query per interface. SickLMS500.GetKnownTypes joins the
 * three results into one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Utilities.Extensions;
namespace ScannerControl.SICK.LMS.LMS500States
{
	public static class GetStateTypes
	{
		public static IEnumerable<Type> GetScanAngularResTypes()
		{
			// GetInterfaces also returns inherited interfaces, so subclasses of a matching type
			// are returned too.
			return from tp in Assembly.GetExecutingAssembly().GetLoadableTypes()
			where tp.GetInterfaces().Contains(typeof(IScanAngularRes))
			select tp;
		}
		public static IEnumerable<Type> GetScanConnectionTypes()
		{
			return from tp in Assembly.GetExecutingAssembly().GetLoadableTypes()
			where tp.GetInterfaces().Contains(typeof(IScanConnectionType))
			select tp;
		}
		public static IEnumerable<Type> GetScanFreqeuncyTypes()
		{
			return from tp in Assembly.GetExecutingAssembly().GetLoadableTypes()
			where tp.GetInterfaces().Contains(typeof(IScanFreqState))
			select tp;
		}
	}
}
