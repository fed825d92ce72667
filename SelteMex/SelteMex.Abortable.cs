/*
 * Contract for work that can be cancelled with Abort and polled with IsDone.
 */
namespace SelteMex
{
	//	===============================================================
	//	Abortable INTERFACE DEFINITION
	//  ===============================================================
	public interface Abortable
	{
		void Abort();
		bool IsDone();
	}
}
