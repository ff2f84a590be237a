/*
 * Turns the JSON text of one record into a record object of the given type, its fields filled.
 */
using System;

public interface IConverter
{
    object ToRecord(string JsonString, Type RecordType);
}
