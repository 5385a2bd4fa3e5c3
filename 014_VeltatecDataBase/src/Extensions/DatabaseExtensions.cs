using System;
using System.Linq;
using NPoco;

namespace Veltatec.DataBase.Extensions
{
    public static class DatabaseExtensions
    {
        /// <summary>
        /// One page (numbered from 1) of a complete SELECT, counted and limited in SQL around the
        /// query as given, so its ORDER BY and joins stay untouched.
        /// </summary>
        public static Page<T> HPage<T>(this IDatabase db, long page, long itemsPerPage, string sql, params object[] args)
        {
            var total = db.ExecuteScalar<long>($"SELECT COUNT(*) FROM ({sql}) AS hpage", args);
            return new Page<T>
            {
                CurrentPage = page,
                ItemsPerPage = itemsPerPage,
                TotalItems = total,
                TotalPages = (total + itemsPerPage - 1) / itemsPerPage,
                Items = db.Fetch<T>($"{sql} LIMIT @{args.Length} OFFSET @{args.Length + 1}", args.Concat(new object[] { itemsPerPage, (page - 1) * itemsPerPage }).ToArray())
            };
        }
    }
}
