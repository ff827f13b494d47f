/*
 * Exception type that carries only a message, passed straight to the base Exception.
 */
using System;

public class APIException : Exception {

	public APIException(string message): base(message) { }

}
