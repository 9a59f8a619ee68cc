/*
 * Redirects the logo path in HTML reports to a VELVOVOLogo.jpg placed beside the running assembly.
 */
using System;
using System.IO;
using System.Reflection;

namespace com.dalrazo.email
{
	class HtmlFormatter
	{
		public bool Handles(FileInfo file)
		{
			if (Path.GetExtension(file.FullName) == ".htm" || Path.GetExtension(file.FullName) == ".html")
			{
				return true;
			}
			return false;
		}

		public string Reformat(string source)
		{
			// A plain text replace; the backslashes in the assembly folder become forward slashes
			// to form a file URL.
			return source.Replace("/opt/velvovo/brinerel/VELVOVOLogo.jpg", String.Format("file://{0}/VELVOVOLogo.jpg", Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location).Replace("\\", "/")));
		}
	}
}
