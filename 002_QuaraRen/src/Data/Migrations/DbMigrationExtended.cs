using System;
using System.Data.Entity.Migrations;
using System.Linq;
using System.Text.RegularExpressions;

namespace QuaraRen.Data.Migrations
{
    /// <summary>
    /// Добавляет возможность задавать пространство имен таблиц в выполняемых SQL-кодах
    /// </summary>
    public abstract class DbMigrationExtended : DbMigration
    {
        /// <summary>
        /// Always passed as argument {0}, so callers' own arguments start at {1}.
        /// </summary>
        public const string Schema = ""; // пространство имен для таблиц, которые создает миграция

        /// <summary>
        /// Создается форматированная строка из аргументов 
        /// полученных формате строки с префиксом пространство имен пользователя, 
        /// а затем вызывает базовый Sql(string,bool,object)
        /// </summary>
        /// <param name="format">формат строки с запросом на изменение таблиц</param>
        /// <param name="args">аргументы формата</param>
        public void SqlFmt(string format, params object[] args)
        {
            // Schema is prepended, so format strings use {0} for the schema and {1} onward for
            // args.
            base.Sql(string.Format(format, args: new[] { Schema }.Concat(args).ToArray()));
        }

        /// <summary>
        /// Используется для добавления сложного скрипта по созданию структуры базы данных, 
        /// который включает в себя GO, т.е. содержит несколько частей, 
        /// каждая непустая часть выполняется отдельно
        /// </summary>
        /// <param name="script">строка, содержащая скрипт</param>
        public void SqlScript(string script)
        {
            // Splits on lines that are just GO, optionally with a count and trailing comment; the
            // pattern has no capturing groups, so every piece is script text. Only spaces and tabs
            // may follow GO, so the match never runs on into the next line.
            var items = Regex.Split(script, @"^GO(?:[ \t]+\d*)?(?:[ \t]*--.*)?.*$", RegexOptions.Multiline);
            // Every piece is a batch, so each one runs in turn.
            for (var i = 0; i < items.Length; i += 1)
            {
                // Whitespace-only pieces, such as text between consecutive GO lines, are dropped.
                var item = items[i].Trim(new[] { '\t', ' ', '\r', '\n' });
                if (item != "")
                {
                    Sql(item);
                }
            }
        }
    }
}
