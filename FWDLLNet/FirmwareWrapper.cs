/*
 * Wraps the native FWDLL.dll firmware library for .NET callers and exposes its functions as
 * instance methods. Each wrapper passes its arguments to a private P/Invoke import. A negative
 * native result is treated as failure: the wrapper asks the library for its last error text,
 * prints it to the console and returns false. Part numbers and controller types come back through
 * caller-sized buffers or out parameters. Progress reports from the library reach subscribers of
 * the FirmwareStateChanged event only after RegisterCallback has handed a delegate to the native
 * side.
 */
using System;

namespace FWDLLNet
{
	// Define the delegate and event type used for the event-handling model between the wrapper and its callers
	public delegate void FirmwareStateChangedEventHandler(int progressCounter, string description, int descriptionLen);
    
	/// <summary>
	/// All imports are static, so every instance calls into the same loaded FWDLL.dll. The only
	/// per-instance state is the public event and the stored callback delegate.
	/// </summary>
	public class FirmwareWrapper
	{
		// Export C function interfaces from FWDLL.dll

        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "DetectAlgorithm")]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        private static extern int DetectAlgorithm([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)] int target, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPStr)] string sourceFile);

        /// <summary>
        /// All three arguments, including extended, are marshalled as 32-bit ints, so the flag
        /// travels as a number rather than a bool.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "OpenCANCommunication")]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        private static extern int OpenCANCommunication([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)] int channel, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)] int canSpeed, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)] int extended);

        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "OpenUARTCommunication")]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        private static extern int OpenUARTCommunication([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)] int port, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)] int baudrate);

        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "CloseCommunication")]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        private static extern int CloseCommunication();

        /// <summary>
        /// The CAN identifiers are marshalled as unsigned 32-bit values (U4), so the full uint
        /// range reaches the native side without sign conversion.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "Update")]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        private static extern int Update([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)] int algorithm, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPStr)] string sourceFile, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U4)] uint canIdTx, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U4)] uint canIdRx);

        /// <summary>
        /// The StringBuilder is passed as a writable character buffer that the library fills. Its
        /// size is set by the caller's capacity, which is 255 in every wrapper below.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "GetLastErrorDescription")]
        private static extern int GetLastErrorDescription(System.Text.StringBuilder errorStr);

        /// <summary>
        /// maxPartLength is passed next to the buffer so the native side knows how much it may
        /// write into filePartNumber.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "ReadFilePartNumber")]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        private static extern int ReadFilePartNumber([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.LPStr)] string sourceFile, System.Text.StringBuilder filePartNumber, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)] int maxPartLength);

        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "GetDllVersion")]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        private static extern int GetDllVersion();

        /// <summary>
        /// The delegate is marshalled as a native function pointer, which the library later invokes
        /// with a progress counter, a description and its length.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "SetCallback")]
        private static extern void SetCallback(FirmwareStateChangedEventHandler callbackFunc);

		/// <summary>
		/// Each of the seven address bytes is marshalled as a single unsigned byte (U1) and forms
		/// the target address used for the read.
		/// </summary>
		[System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "ReadTargetPartNumber")]
		[return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        private static extern int ReadTargetPartNumber(
			[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] byte function, 
			[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] byte system, 
			[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] byte systemIndex, 
			[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] byte subSystem, 
			[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] byte subSystemIndex, 
			[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] byte dataPoint, 
			[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] byte dataElement, 
			System.Text.StringBuilder partNumber, int maxPartLength);

        /// <summary>
        /// controllerType is an out byte, so the native side writes the result directly into the
        /// caller's variable.
        /// </summary>
        [System.Runtime.InteropServices.DllImportAttribute("FWDLL.dll", EntryPoint = "ReadTargetControllerType")]
	    [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
	    private static extern int ReadTargetControllerType([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] 
				byte function, 
				[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] 
				byte system, 
				[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] 
				byte systemIndex, 
				[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] 
				byte subSystem, 
				[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] 
				byte subSystemIndex, 
				[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] 
				byte dataPoint, 
				[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] 
				byte dataElement, 
				[System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] 
				out byte controllerType);
        
		// Event handler
		public event FirmwareStateChangedEventHandler FirmwareStateChanged;

		// Callback method
		private void WrapperCallback(int progress, string description, int descriptionLength)
		{
			// If an event handler exists, send it information
			if (FirmwareStateChanged != null)
			{
				// Progress, text and length are forwarded to subscribers exactly as the native
				// library supplied them. With no subscribers, the report is silently dropped.
				FirmwareStateChanged(progress, description, descriptionLength);
			}
		}

		// C# wrapper function to register callback
		public void RegisterCallback()
		{
			// Keeping the delegate in a field holds a managed reference to it. Without that
			// reference the garbage collector could reclaim the delegate while the native library
			// still holds the function pointer built from it.
			m_callback = WrapperCallback;
			SetCallback(m_callback);
		}

		// C# wrapper function to detect algorithm
		public int GetAlgorithm(int target, string sourceFile)
		{
			// This is a plain pass-through with no error lookup or console output, so the caller
			// must interpret the returned algorithm code itself.
			return DetectAlgorithm(target, sourceFile);
		}

		// C# Wrapper function to get DLL Version
		public int GetVersion()
		{
			// The version comes back as the raw int the library reports, with no decoding or error
			// check.
			return GetDllVersion();
		}

		// C# wrapper function to open CAN communication
		public bool OpenCAN(int channel, int canSpeed, int extended)
		{
			// The error buffer is allocated on every call, even though it is read only on the
			// failure path.
			System.Text.StringBuilder errorStr = new System.Text.StringBuilder(255);

			// Only a negative result counts as failure; zero and any positive value return true.
			if (OpenCANCommunication(channel, canSpeed, extended) < 0)
			{
		        // The error lookup can fail too; a negative result from it leads to the fixed
		        // fallback message instead of library text.
		        if(GetLastErrorDescription(errorStr) >= 0)
				{
			        System.Console.WriteLine(errorStr);
				}
		        else
				{
					System.Console.WriteLine("Unexpected error from FWDLL.dll");
				}

				// Failure is signalled only by the false return and the console line. No exception
				// is thrown, so callers must check the bool.
				return false;
			}

			return true;			
		}

		// C# wrapper function to open UART communication
		public bool OpenUART(int port, int baud)
		{
			System.Text.StringBuilder errorStr = new System.Text.StringBuilder(255);

			if (OpenUARTCommunication(port, baud) < 0)
			{
		        if(GetLastErrorDescription(errorStr) >= 0)
				{
			        System.Console.WriteLine(errorStr);
				}
		        else
				{
					System.Console.WriteLine("Unexpected error from FWDLL.dll");
				}
		
				return false;
			}

			return true;
		}

		// C# wrapper function to get file part number
		public bool GetFilePartNumber(string sourceFile, out string filePartNumber, int maxPartLength)
		{			
			System.Text.StringBuilder errorStr = new System.Text.StringBuilder(255);
			// filePartNumber should be able to hold maxPartLength + '\0' character
			System.Text.StringBuilder filePartNumberStr = new System.Text.StringBuilder(maxPartLength);
	
			// The native call writes the part number into filePartNumberStr, with maxPartLength as
			// the limit it is given.
			int result = ReadFilePartNumber(sourceFile, filePartNumberStr, maxPartLength);
			// The out string is assigned before the result is checked, so on failure the caller
			// still receives whatever the buffer holds, possibly an empty string.
			filePartNumber = filePartNumberStr.ToString();

			if (result < 0)
			{
		        if(GetLastErrorDescription(errorStr) >= 0)
				{
			        System.Console.WriteLine(errorStr);
				}
		        else
				{
					System.Console.WriteLine("Unexpected error from FWDLL.dll");
				}
		
				return false;
			}

			return true;
		}

		// C# wrapper function to get target part number
		public bool GetTargetPartNumber(byte function, byte system, byte systemIndex, byte subSystem, 
			byte subSystemIndex, byte dataPoint, byte dataElement, 
			out string partNumber, int maxPartLength)
		{
			System.Text.StringBuilder errorStr = new System.Text.StringBuilder(255);
			// partNumber should be able to hold maxPartLength + '\0' character
			System.Text.StringBuilder partNumberStr = new System.Text.StringBuilder(maxPartLength);
	
			// The seven address bytes are forwarded in the same order as the import declares them,
			// followed by the buffer and its length limit.
			int result = ReadTargetPartNumber(function, system, systemIndex, 
				subSystem, subSystemIndex, dataPoint, dataElement, 
				partNumberStr, maxPartLength);

			// As with the file part number, the buffer is converted before the error check, so
			// partNumber is always assigned.
			partNumber = partNumberStr.ToString();

			if (result < 0)
			{
		        if(GetLastErrorDescription(errorStr) >= 0)
				{
			        System.Console.WriteLine(errorStr);
				}
		        else
				{
					System.Console.WriteLine("Unexpected error from FWDLL.dll");
				}
		
				return false;
			}

			return true;
		}

        public bool GetTargetControllerType(byte function, byte system, byte systemIndex, byte subSystem,
            byte subSystemIndex, byte dataPoint, byte dataElement,
            out byte controllerType)
        {
            // The local starts at 0 and is passed as out to the import; whatever the native call
            // writes then becomes the caller's result.
            byte controllerTypeVal = 0;
            System.Text.StringBuilder errorStr = new System.Text.StringBuilder(255);

            int result = ReadTargetControllerType(function, system, systemIndex,
                subSystem, subSystemIndex, dataPoint, dataElement, out controllerTypeVal);

            // controllerType is copied before the result test, so the caller gets a value on both
            // paths. On failure it is whatever the native call left in the local.
            controllerType = controllerTypeVal;

            if (result < 0)
            {
                if (GetLastErrorDescription(errorStr) >= 0)
                {
                    System.Console.WriteLine(errorStr);
                }
                else
                {
                    System.Console.WriteLine("Unexpected error from FWDLL.dll");
                }

                return false;
            }

            return true;
        }

		// C# wrapper function to close communication
		public bool Close()
		{
			System.Text.StringBuilder errorStr = new System.Text.StringBuilder(255);

			if (CloseCommunication() < 0)
			{
		        // The same two-level error reporting as the other wrappers is used here, written
		        // without braces.
		        if(GetLastErrorDescription(errorStr) >= 0)
			        System.Console.WriteLine(errorStr);
		        else
					System.Console.WriteLine("Unexpected error from FWDLL.dll");

				return false;
			}

			return true;
		}

		// C# wrapper function to flash
		public bool Flash(int algorithm, string sourceFile, uint canIdTx, uint canIdRx)
		{
			System.Text.StringBuilder errorStr = new System.Text.StringBuilder(255);

			// sourceFile and the algorithm code, for example a value obtained from GetAlgorithm,
			// are passed straight to the native Update together with both CAN identifiers. Success
			// or failure follows the same negative-result rule.
			if (Update(algorithm, sourceFile, canIdTx, canIdRx) < 0)
			{
		        if(GetLastErrorDescription(errorStr) >= 0)
				{
			        System.Console.WriteLine(errorStr);
				}
		        else
				{
					System.Console.WriteLine("Unexpected error from FWDLL.dll");
				}
		
				return false;
			}

			return true;
		}

		/// <summary>
		/// This is the only reference the wrapper keeps to the delegate registered with the native
		/// library. Calling RegisterCallback again replaces it with a new delegate.
		/// </summary>
		private FirmwareStateChangedEventHandler m_callback;
	}
}
