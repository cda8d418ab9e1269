/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace TalsaNix {
	class _C_ToDo {
		public _C_ToDo() {
		}
	}
}
