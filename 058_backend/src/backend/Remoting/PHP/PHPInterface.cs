/*
 * Remoting contract to add, remove and list PHP script mappings.
 */
namespace Minonex.Remoting.PHP
{
	public interface PHPInterface
	{
		PHPMapping AddPHP(int id, int PhpType );
		PHPMapping DeletePHP(int id, int PhpType );
		string[] GetPHPMapping( int id );
	}
}
