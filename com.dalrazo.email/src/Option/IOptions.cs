/*
 * Settings that the commands read: the report directory, use of dated subfolders, and debug mode.
 */
namespace com.dalrazo.email.Option
{
	public interface IOptions
	{
		string ReportDirectory { get; set; }
		bool UseSubfolders { get; }
		bool IsDebug { get; }
	}
}
