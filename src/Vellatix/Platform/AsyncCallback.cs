/*
 * Generic callback delegate type that receives an AsyncResult<T> argument.
 */
namespace Vellatix {
	public delegate void AsyncCallback<T>(AsyncResult<T> result);
}
