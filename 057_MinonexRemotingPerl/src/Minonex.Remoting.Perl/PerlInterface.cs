/*
 * Contract for adding, removing and listing Perl script mappings per IIS site.
 */
namespace Minonex.Remoting.Perl
{
    public interface PerlInterface
    {
        PerlMapping AddPerl(int id);
        PerlMapping DeletePerl(int id);
        string[] GetPerlMapping(int id);
    }
}
