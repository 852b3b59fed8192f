/*
 * Exception type that only carries a message and adds nothing beyond the base constructor.
 */
using System;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace BELLERO
{
	public class InvalidLinkException : System.Exception
	{
		public InvalidLinkException(string message)
			: base(message)
		{
		}
	}
}
