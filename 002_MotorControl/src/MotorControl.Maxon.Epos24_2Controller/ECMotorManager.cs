using System;
using System.Linq;
using System.Threading.Tasks;
using EposCmd.Net;

namespace MotorControl.Maxon.Epos24_2Controller
{
	/// <summary>
	/// Supplies a wrapper to the EposCmd API to control a motor.
	/// <para>Wrapper to disconnect and 'Standard' motor controller.</para>  
	/// </summary>
	internal sealed class ECMotorManager : IDisposable
	{
		#region FIELD

		#region PRIVATE FIELDS

		/// <summary>
		/// Has the instance of this class been disposed.
		/// </summary>
		private bool disposedValue = false;

		#endregion // PRIVATE FIELDS

		#endregion // FIELDS

		#region PROPERTIES

		#region CONSTRUCTION PROPERTIES

		/// <summary>
		/// The object wrapper for the Maxon motor connection.
		/// </summary>
		private DeviceManager connector { get; set; }

		/// <summary>
		/// Driver software for motor controller;
		/// </summary>
		internal Device Controller { get; private set; }

		#endregion

		#endregion // PROPERTIES

		#region METHOD

		#region CONSTRUCTION

		/// <summary>
		/// Base constructor
		/// </summary>
		private ECMotorManager()
		{
		}
		internal static ECMotorManager CreateUSBAtNode1()
		{
			var m = new ECMotorManager();
			try
			{
				m.connector = new DeviceManager(
					"EPOS2",
					"MAXON SERIAL V2",
					"USB",
					"USB0");

				m.connector.Baudrate = 1000000;
				m.connector.Timeout = 500;
			}
			catch (DeviceException ex)
			{
				throw new MotorException("Failed to connect to motor controller.", ex);
			}
			try
			{
				m.Controller = m.connector.CreateDevice(1);
				m.Controller.Operation.StateMachine.ResetDevice();
				m.Controller.Operation.StateMachine.ClearFault();
				if (m.Controller.Operation.StateMachine.GetFaultState()) { throw new MotorException("Device in fault state."); }
			}
			catch
			{
				m.connector.Dispose();
				m.connector = null;
				m.Controller = null;
				throw;
			}
			return m;
		}

		#endregion // CONSTRUCTION

		#region OPERATION

		/// <inheritdoc/>
		internal byte[] GetControllerParameter(ushort index,
			byte sub_index,
			uint number_of_bytes_to_read)
		{
			var binary_data = new byte[number_of_bytes_to_read];
			var bytes_read = uint.MinValue;
			Controller.Configuration.GetObject(index,
				sub_index,
				binary_data,
				number_of_bytes_to_read,
				ref bytes_read);
			return binary_data;
		}

		/// <inheritdoc/>
		internal void SetControllerParameter(
			ushort index,
			byte sub_index,
			byte[] data)
		{
			var num_bytes = (uint)data.Length;
			uint bytes_written = 0;
			Controller.Configuration.SetObject(index,
				sub_index,
				data,
				num_bytes,
				ref bytes_written);
		}

		/// <inheritdoc/>
		internal void Store()
		{
			Controller.Configuration.Store();
		}

		/// <summary>
		/// Enables the motor controller
		/// </summary>
		internal void Enable()
		{
			if (Controller.Operation.StateMachine.GetState() != EStates.StEnabled)
			{
				Controller.Operation.StateMachine.SetEnableState();
			}
		}

		/// <summary>
		/// Disables the motor controller
		/// </summary>
		internal void Disable()
		{
			if (Controller.Operation.StateMachine.GetState() != EStates.StDisabled)
			{
				Controller.Operation.StateMachine.SetDisableState();
			}
		}

		/// <summary>
		/// Sets the motor controller into Profile Position mode.
		/// This (along with homing) are the only modes that the Heason Motor Controllers use.
		/// </summary>
		internal void SetProfilePositionMode()
		{
			if (Controller.Operation.OperationMode.GetOperationMode() != EOperationMode.PROFILE_POSITION)
			{
				Controller.Operation.OperationMode.SetOperationMode(EOperationMode.PROFILE_POSITION);
			}
		}

		/// <summary>
		/// Sets the motor controller into Homing mode.
		/// This (along with profile position) are the only modes that the Heason Motor Controllers use.
		/// </summary>
		internal void SetHomingMode()
		{
			if (Controller.Operation.OperationMode.GetOperationMode() != EOperationMode.HOMING)
			{
				Controller.Operation.OperationMode.SetOperationMode(EOperationMode.HOMING);
			}
		}

		/// <summary>
		/// Gets the current position of the motor controller in encoder counts.
		/// Heason Motors don't have multiple turns so the motor controller position
		/// number should never be greater than 81E3.
		/// </summary>
		/// <returns>The current position in encoder counts.</returns>
		internal int GetCurrentPositionInQuads()
		{
			return  Controller.Operation.MotionInfo.GetPositionIs();
		}

		/// <summary>
		/// Test for movement by repeatedly querying the controller encoders.
		/// Normally shouldn't need to check more thatn a couple of times but
		/// easy to implement so allow a certain no of loops to iron out maybe transient
		/// conditions like shocks etc
		/// </summary>
		/// <param name="encoder_counts">The no of encoder counts to use as a termination criterion - 360 degrees</param>
		/// <returns>True if motion achieved</returns>
		internal bool TestMotion(int encoder_counts)
		{
			if (encoder_counts <= 1) throw new ArgumentOutOfRangeException("encoder_counts", "Value must be greater than zero");
			int old_position;
			if (Controller.Operation.StateMachine.GetState() != EStates.StEnabled) throw new MotorException("Cannot test motion while motor is not enabled.");
			var motion_size = encoder_counts / 360;
			motion_size = motion_size != 0 ? motion_size : 1;
			int test_loops = 50;
			int test_delay = 100;
			return Enumerable.Range(0, test_loops).Select(i =>
			{
				old_position = GetCurrentPositionInQuads();
				Task.Delay(test_delay).Wait();
				return (Math.Abs(old_position - GetCurrentPositionInQuads()) > motion_size);
			})
			.Any(res => res);
		}

		/// <summary>
		/// Calculates a setup delay to the algorithm that controls completion of movement.
		/// This is to give the software a 'lead time' to avoid the risk of a motion completion
		/// event. We know how long it should take for a motor to go through n of movement at
		/// v ms. We can then allow a grace time until expected completion to avoid having to
		/// handle an early termination such as might otherwise be caused by a transient location
		/// return being misinterpreted as 'movement complete'
		/// </summary>
		/// <param name="movement">The absolute movement in quadrants eg 360deg for a Heason motor = 81E3</param>
		/// <param name="speed_rpm">The motor speed in rpms</param>
		/// <param name="encoder_counts">The no of counts per motor revolution</param>
		/// <returns>A delay in ms</returns>
		internal uint CalculateMotionDelay(int movement, uint speed_rpm, int encoder_counts)
		{
			// Travel time in ms = (distance (counts) x 60000)/(speed (counts/m) x no of encoder counts
			// Increase delay by factor of 1.1, to uint and add 2 seconds so actually failing
			// ismore costly by 2s to account for any short delays in potentially time critical
			// applications
			var counts_per_minute = (long)(speed_rpm * 4) * encoder_counts;
			var travel_time = (60000.0 * Math.Abs(movement))/ (double)counts_per_minute;
			return (uint)Math.Ceiling((1.1 * travel_time)) + 2000;
		}

		/// <summary>
		/// Tests that a maximum encorder count will not result in integer overflow
		/// </summary>
		/// <param name="target_quads">Maximum motor travel in counts</param>
		internal void TestUltimateLimits(int target_quads)
		{
			if (target_quads > 2147483600 || target_quads < -2147483600) throw new MotorException("Target motion exceeds maximum value setable of the motor controller");
		}

		#endregion // OPERATION

		#endregion // METHODS

		#region IDisposible Members

		/// <summary>
		/// Stores the configuration, disables the controller and releases the connection.
		/// </summary>
		/// <param name="disposing"></param>
		private void Dispose(bool disposing)
		{
			if (!disposedValue)
			{
				if (disposing)
				{
					if (Controller != null)
					{
						Store();
						Disable();
						Controller = null;
					}
					if (connector != null)
					{
						connector.Dispose();
						connector = null;
					}
				}
				disposedValue = true;
			}
		}

		/// <summary>
		/// Dispose function
		/// </summary>
		~ECMotorManager()
		{
			Dispose(false);
		}

		/// <summary>
		/// Disposes of memory used by the class (wrapper around disconnect).
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
