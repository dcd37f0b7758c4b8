/*
 * Declares a public class whose only member is an empty parameterless constructor.
 */
namespace PelvaFen
{
	public class Class1
	{
		public Class1()
		{
		}
	}
}
