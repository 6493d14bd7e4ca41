/*
 * Sends log entries to a MySQL table through NLog. The constructor builds a configuration whose
 * only target inserts into nlog.log, binds each column parameter to an NLog layout such as the
 * date, level, message or exception text, and routes all levels to that target. Log records one
 * exception at Error level with its message. The database host and password come from NLOG_DB_HOST
 * and NLOG_DB_PASSWORD when they are set.
 */
using System;
using System.Reflection;
using NLog;
using NLog.Config;
using NLog.Targets;
using NLog.Web;

namespace BelteLor.Classes;

internal class ErrorHandler
{
    private readonly Logger _logger;

    public ErrorHandler()
    {
        var config = new LoggingConfiguration();

        var dbTarget = new DatabaseTarget("Mysql")
        {
            DBProvider = "MySql.Data.MySqlClient.MySqlConnection, MySql.Data",
            DBHost = Environment.GetEnvironmentVariable("NLOG_DB_HOST") ?? "203.0.113.10",
            DBDatabase = "nlog",
            DBUserName = "nLogUser",
            DBPassword = Environment.GetEnvironmentVariable("NLOG_DB_PASSWORD") ?? "<NLOG_DB_PASSWORD>",
            CommandText =
                "insert into nlog.log (Application, Logged, Level, Message, Logger, CallSite, Exception, ExceptionData, ExceptionStackTrace) values(@Application, @Logged, @Level, @Message, @Logger, @Callsite, @Exception, @exceptionData, @ExceptionStackTrace)"
        };

        // The application column gets the executing assembly's name, a fixed value rather than a
        // layout.
        dbTarget.Parameters.Add(new DatabaseParameterInfo("@application", Assembly.GetExecutingAssembly().GetName().Name));
        dbTarget.Parameters.Add(new DatabaseParameterInfo("@logged", "${date}"));
        dbTarget.Parameters.Add(new DatabaseParameterInfo("@level", "${level}"));
        dbTarget.Parameters.Add(new DatabaseParameterInfo("@message", "${message}"));
        dbTarget.Parameters.Add(new DatabaseParameterInfo("@logger", "${logger}"));
        dbTarget.Parameters.Add(new DatabaseParameterInfo("@callSite", "${callsite:filename=true}"));
        dbTarget.Parameters.Add(new DatabaseParameterInfo("@exception", "${exception:tostring}"));
        dbTarget.Parameters.Add(new DatabaseParameterInfo("@exceptionData", "${exception:data}"));
        dbTarget.Parameters.Add(new DatabaseParameterInfo("@ExceptionStackTrace", "${exception:StackTrace}"));

        config.AddTarget(dbTarget);
        config.AddRuleForAllLevels("Mysql");

        // NLogBuilder.ConfigureNLog applies this configuration as the process-wide NLog setup, so
        // each new ErrorHandler applies it again.
        _logger = NLogBuilder.ConfigureNLog(config).GetCurrentClassLogger();
    }

    public void Log(Exception ex)
    {
        this._logger.Log(LogLevel.Error, ex, ex.Message);
    }
}
