/*
 * What the table loader needs of every data record: its ID and the step it runs after the fields are filled.
 */
using System;

public interface I_BaseDBF
{
    int GUID { get; set; }
    void ParseJson(string JsonString, IConverter Converter, I_BaseDBF Record);
}
