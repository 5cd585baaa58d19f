/*
 * Declares modem status values: Unknown plus five caller-waiting stages.
 */
using System.Windows.Forms;
using MSCommLib;


namespace EPCOMM
 {
	public enum EnumModemStatus
	{ 
		Unknown , 
		WaitCaller_Reset , 
		WaitCaller_OK , 
		WaitCaller_Error , 
		WaitCaller_EnableCallerID,
		WaitCaller_Wait
	}
}
