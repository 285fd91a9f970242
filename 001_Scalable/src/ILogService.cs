using System;

namespace Scalable
{
    /// <summary>
    /// ログを出力するサービスのインターフェースです。
    /// </summary>
    public interface ILogService
    {
        /// <summary>
        /// トレース メッセージを出力します。
        /// </summary>
        void Trace(string message);

        /// <summary>
        /// トレース メッセージを出力します。
        /// </summary>
        void Trace(string message, params object[] args);

        /// <summary>
        /// トレース 例外を出力します。
        /// </summary>
        void Trace(Exception exception);

        /// <summary>
        /// トレース 例外を出力します。
        /// </summary>
        void Trace(AggregateException exception);

        /// <summary>
        /// デバッグ メッセージを出力します。
        /// </summary>
        void Debug(string message);

        /// <summary>
        /// デバッグ メッセージを出力します。
        /// </summary>
        void Debug(string message, params object[] args);

        /// <summary>
        /// デバッグ 例外を出力します。
        /// </summary>
        void Debug(Exception exception);

        /// <summary>
        /// デバッグ 例外を出力します。
        /// </summary>
        void Debug(AggregateException exception);

        /// <summary>
        /// 情報レベルのメッセージを出力します。
        /// </summary>
        void Info(string message);

        /// <summary>
        /// 情報レベルのメッセージを出力します。
        /// </summary>
        void Info(string message, params object[] args);

        /// <summary>
        /// 情報レベルの例外を出力します。
        /// </summary>
        void Info(Exception exception);

        /// <summary>
        /// 情報レベルの例外を出力します。
        /// </summary>
        void Info(AggregateException exception);

        /// <summary>
        /// 警告メッセージを出力します。
        /// </summary>
        void Warn(string message);

        /// <summary>
        /// 警告メッセージを出力します。
        /// </summary>
        void Warn(string message, params object[] args);

        /// <summary>
        /// 警告例外を出力します。
        /// </summary>
        void Warn(Exception exception);

        /// <summary>
        /// 警告例外を出力します。
        /// </summary>
        void Warn(AggregateException exception);

        /// <summary>
        /// エラーメッセージを出力します。
        /// </summary>
        void Error(string message);

        /// <summary>
        /// エラーメッセージを出力します。
        /// </summary>
        void Error(string message, params object[] args);

        /// <summary>
        /// エラー例外を出力します。
        /// </summary>
        void Error(Exception exception);

        /// <summary>
        /// エラー例外を出力します。
        /// </summary>
        void Error(AggregateException exception);

        /// <summary>
        /// 致命的エラーメッセージを出力します。
        /// </summary>
        void Fatal(string message);

        /// <summary>
        /// 致命的エラーメッセージを出力します。
        /// </summary>
        void Fatal(string message, params object[] args);

        /// <summary>
        /// 致命的エラー例外を出力します。
        /// </summary>
        void Fatal(Exception exception);

        /// <summary>
        /// 致命的エラー例外を出力します。
        /// </summary>
        void Fatal(AggregateException exception);
    }
}
