/*
 * Checks that ErrorHandler.Log writes an exception as an Error row into the nlog.log table, with
 * the application name and the exception text.
 */
using System;
using BelteLor.Classes;
using Xunit;

namespace BelteLor.Tests;

using MySql = Classes.MySql;

[Collection("Cache")]
public class ErrorHandlerTests
{
    [Fact]
    public void Log_WritesTheExceptionIntoNlogLog()
    {
        // The Guid makes the message unique, so the query finds only this run's row.
        var message = "Testfehler " + Guid.NewGuid();

        new ErrorHandler().Log(new InvalidOperationException(message));

        var row = new MySql().Get_Data($"select * from nlog.log where Message = '{message}'");
        Assert.Equal("Error", row["Level"]);
        Assert.Equal("BelteLor", row["Application"]);
        Assert.Contains("System.InvalidOperationException: " + message, row["Exception"].ToString());
    }
}
