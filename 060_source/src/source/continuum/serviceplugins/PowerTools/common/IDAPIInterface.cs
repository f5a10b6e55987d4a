/*
 * Contract each compiled tool script meets; PTManager forwards installs, edits, removals, exports,
 * imports and queries here.
 */
using System.Collections;

namespace Minonex.Services.PowerTools
{

	public interface IDAPIInterface
	{
		void Install();
		void Reconfigure();
		void Upgrade();
		void Remove();
		void Export(string datafolderpath);
		void Import(string datafolderpath);
		IDictionary GetInstance();
		IDictionary GetInstanceConfiguration();
	}
}
