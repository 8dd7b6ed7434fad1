// Stand-in for Mono.Data.Sqlite: hands on to Microsoft.Data.Sqlite.
namespace Mono.Data.Sqlite
{
	public class SqliteParameter
	{
		public object Value;
	}
}
