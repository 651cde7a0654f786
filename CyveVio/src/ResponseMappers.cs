/*
 * Converts deserialized server responses into usable values. Store report rows, invoices and sales
 * have their text amounts parsed into decimal companions in place. Balance and cost-price
 * key/value lists are paired by index, and salary history is collapsed into continuous periods per
 * role. Null input throws InvalidOperationException and a malformed value throws FormatException
 * naming the field. The first failure stops the mapping, after earlier rows of the same list have
 * already been updated. BraratroApiException carries request and response details for diagnosing
 * failed API calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CyveVio
{
    internal static class ResponseMappers
    {
        /// <summary>
        /// Updates and returns the same list. The four required amounts must parse, while the
        /// supplier price and deviation fields may be blank and then stay null.
        /// </summary>
        public static List<ItemStoreRep> MapStoreReport(List<ItemStoreRep> items)
        {
            // An empty list passes through unchanged; only null is rejected.
            if (items == null) throw new InvalidOperationException("Сервер не вернул строки отчёта по закупкам.");
            foreach (var item in items)
            {
                item.Price = ParseDecimal(item.StringPrice, "price", item.DocumentId);
                item.Sum = ParseDecimal(item.SumString, "sum", item.DocumentId);
                item.PriceWithoutVat = ParseDecimal(item.PriceWithoutVatString, "priceWithoutVat", item.DocumentId);
                item.VatSum = ParseDecimal(item.VatSumString, "vatSum", item.DocumentId);
                // A nil or whitespace element gives null here instead of an exception.
                item.SupplierPrice = ParseOptionalDecimal(item.SupplierPriceString, "supplierPrice", item.DocumentId);
                item.Deviation = ParseOptionalDecimal(item.DeviationString, "deviation", item.DocumentId);
                item.DeviationPercent = ParseOptionalDecimal(item.DeviationPercentString, "deviationPercent", item.DocumentId);
                item.DeviationWithoutVat = ParseOptionalDecimal(item.DeviationWithoutVatString, "deviationWithoutVat", item.DocumentId);
                item.DeviationPercentWithoutVat = ParseOptionalDecimal(item.DeviationPercentWithoutVatString, "deviationPercentWithoutVat", item.DocumentId);
            }
            return items;
        }

        /// <summary>
        /// Same in-place pattern with amount, sumWithoutNds and sum all required; each error
        /// message carries the DocumentID.
        /// </summary>
        public static List<OutgoingDocumentListRecord> MapInvoices(List<OutgoingDocumentListRecord> documents)
        {
            if (documents == null) throw new InvalidOperationException("Сервер не вернул список накладных.");
            foreach (var document in documents)
            {
                document.Amount = ParseDecimal(document.AmountString, "amount", document.DocumentID);
                document.SumWithoutNds = ParseDecimal(document.SumWithoutNdsString, "sumWithoutNds", document.DocumentID);
                document.Sum = ParseDecimal(document.SumString, "sum", document.DocumentID);
            }
            return documents;
        }

        public static List<SalesDocumentListRecord> MapSales(List<SalesDocumentListRecord> documents)
        {
            if (documents == null) throw new InvalidOperationException("Сервер не вернул список реализаций.");
            foreach (var document in documents)
            {
                document.SumWithoutNds = ParseDecimal(document.SumWithoutNdsString, "sumWithoutNds", document.DocumentID);
                document.Sum = ParseDecimal(document.SumString, "sum", document.DocumentID);
            }
            return documents;
        }

        /// <summary>
        /// Builds a new list pairing K[i] with V[i]. Each K entry must be Guid text, otherwise
        /// FormatException.
        /// </summary>
        public static List<UsersBalance> MapBalances(ReturnValueBalancesArgs data)
        {
            if (data?.K == null || data.V == null)
                throw new InvalidOperationException("Сервер вернул неполные данные балансов сотрудников.");
            // Checked before pairing so identifiers and amounts cannot shift against each other.
            if (data.K.Count != data.V.Count)
                throw new InvalidOperationException("Количество идентификаторов сотрудников не совпадает с количеством балансов.");

            var result = new List<UsersBalance>(data.V.Count);
            for (var i = 0; i < data.V.Count; i++)
            {
                if (!Guid.TryParse(data.K[i], out var employeeId))
                    throw new FormatException($"Некорректный идентификатор сотрудника '{data.K[i]}'.");
                // The server value is negated: 250.00 becomes -250.00 and -40 becomes 40.
                result.Add(new UsersBalance { Balance = -data.V[i], UserID = employeeId });
            }
            return result;
        }

        /// <summary>
        /// Pairs by index like MapBalances, keeping only the key's Product and the value's Value.
        /// </summary>
        public static List<СебестоимостьNormalResult> MapCostPrices(СебестоимостьReturnValue data)
        {
            if (data?.K == null || data.V == null)
                throw new InvalidOperationException("Сервер вернул неполные данные себестоимости.");
            if (data.K.Count != data.V.Count)
                throw new InvalidOperationException("Количество ключей себестоимости не совпадает с количеством значений.");

            var result = new List<СебестоимостьNormalResult>(data.V.Count);
            for (var i = 0; i < data.V.Count; i++)
                result.Add(new СебестоимостьNormalResult { Product = data.K[i].Product, Value = data.V[i].Value });
            return result;
        }

        /// <summary>
        /// Every record's dates are parsed before any merging, so a bad date throws with no result
        /// built. The input objects are modified and a new merged list is returned.
        /// </summary>
        public static List<Sallary> MapSalaries(List<Sallary> salaries)
        {
            if (salaries == null) throw new InvalidOperationException("Сервер не вернул историю окладов.");
            foreach (var salary in salaries)
            {
                salary.DateFrom = ParseDate(salary.DateFromST, "dateFrom");
                // The end moves back one day to the last covered day. A dateTo of day 11 becomes
                // day 10, so a following period starting on day 11 counts as adjacent.
                salary.DateTo = ParseDate(salary.DateToST, "dateTo").AddDays(-1);
            }
            var result = new List<Sallary>();
            foreach (var salary in salaries)
            {
                if (salary.Specification == null)
                    throw new InvalidOperationException("В истории окладов отсутствует specification.");
                // Each record adds its main role with the record's own schedule and salary, then
                // one entry per specification item; item entries reuse the outer record's dates.
                AddOrExtend(result, salary, salary.Specification.MainRole, salary.ScheduleType, salary.SteadySalary);
                if (salary.Specification.Items == null) continue;
                foreach (var sellItems in salary.Specification.Items)
                    if (sellItems?.I != null)
                        AddOrExtend(result, salary, sellItems.I.Role, sellItems.I.ScheduleType, sellItems.I.SteadySalary);
            }
            return result;
        }

        /// <summary>
        /// Merges in input order: a source only extends an entry already in result, so adjacent
        /// periods collapse only when the earlier one was processed first.
        /// </summary>
        private static void AddOrExtend(System.Collections.Generic.ICollection<Sallary> result, Sallary source, string role, string scheduleType, decimal steadySalary)
        {
            // Matches an entry ending the day before the source starts, with equal role, schedule
            // type and salary; the first match wins. For example, days 1–10 at 500 are extended by
            // days 11–20 at 500 to days 1–20.
            var existing = result.FirstOrDefault(item => item.DateTo == source.DateFrom.AddDays(-1)
                && item.Role == role && item.ScheduleType == scheduleType && item.SteadySalary == steadySalary);
            if (existing != null)
            {
                // DateToST takes the source's original text, which is one day later than the
                // shifted DateTo.
                existing.DateTo = source.DateTo;
                existing.DateToST = source.DateToST;
                return;
            }
            // New entries carry no Specification, only the chosen role, schedule, salary and the
            // source dates.
            result.Add(new Sallary
            {
                DateFrom = source.DateFrom, DateTo = source.DateTo, ScheduleType = scheduleType, SteadySalary = steadySalary,
                DateFromST = source.DateFromST, DateToST = source.DateToST, Role = role
            });
        }

        /// <summary>
        /// Uses invariant culture with NumberStyles.Any, so '1,234.50' gives 1234.50. Null or
        /// unparsable text throws with the field, raw value and document id.
        /// </summary>
        private static decimal ParseDecimal(string value, string fieldName, Guid documentId)
        {
            if (decimal.TryParse(value, NumberStyles.Any, CultureInfo.InvariantCulture, out var result))
                return result;
            throw new FormatException($"Некорректное значение {fieldName} '{value}' в документе {documentId}.");
        }

        private static decimal? ParseOptionalDecimal(string value, string fieldName, Guid documentId)
        {
            if (string.IsNullOrWhiteSpace(value)) return null;
            return ParseDecimal(value, fieldName, documentId);
        }

        /// <summary>
        /// Returns the clock time written in the text, discarding any offset instead of converting
        /// it.
        /// </summary>
        private static DateTime ParseDate(string value, string fieldName)
        {
            if (DateTimeOffset.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
                return result.DateTime;
            throw new FormatException($"Некорректное значение {fieldName} '{value}' в истории окладов.");
        }
    }

    [Serializable]
    public sealed class BraratroApiException : Exception
    {
        /// <summary>
        /// statusCode may be null; ToString then omits the status line.
        /// </summary>
        internal BraratroApiException(string message, Uri requestUri, string httpMethod, string methodName,
            System.Net.HttpStatusCode? statusCode, string responseText, Exception innerException = null)
            : base(message, innerException)
        {
            RequestUri = requestUri;
            HttpMethod = httpMethod;
            MethodName = methodName;
            StatusCode = statusCode;
            ResponseText = responseText;
        }

        /// <summary>
        /// Reads each extra property under the same nameof keys GetObjectData writes, so the two
        /// must change together.
        /// </summary>
        private BraratroApiException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
            RequestUri = (Uri)info.GetValue(nameof(RequestUri), typeof(Uri));
            HttpMethod = info.GetString(nameof(HttpMethod));
            MethodName = info.GetString(nameof(MethodName));
            StatusCode = (System.Net.HttpStatusCode?)info.GetValue(nameof(StatusCode), typeof(System.Net.HttpStatusCode?));
            ResponseText = info.GetString(nameof(ResponseText));
        }

        public Uri RequestUri { get; }

        public string HttpMethod { get; }

        public string MethodName { get; }

        public System.Net.HttpStatusCode? StatusCode { get; }

        public string ResponseText { get; }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue(nameof(RequestUri), RequestUri, typeof(Uri));
            info.AddValue(nameof(HttpMethod), HttpMethod);
            info.AddValue(nameof(MethodName), MethodName);
            info.AddValue(nameof(StatusCode), StatusCode, typeof(System.Net.HttpStatusCode?));
            info.AddValue(nameof(ResponseText), ResponseText);
        }

        /// <summary>
        /// Appends the API method, HTTP method and URI, the status as number and name such as 404
        /// NotFound, then the full body or a placeholder when it is null.
        /// </summary>
        public override string ToString()
        {
            var result = new System.Text.StringBuilder(base.ToString());
            result.AppendLine().Append("Метод API: ").AppendLine(MethodName);
            result.Append("Запрос: ").Append(HttpMethod).Append(' ').AppendLine(RequestUri?.ToString());
            if (StatusCode.HasValue)
                result.Append("HTTP-статус: ").Append((int)StatusCode.Value).Append(' ').AppendLine(StatusCode.Value.ToString());
            result.AppendLine("Ответ сервера (полностью):");
            result.Append(ResponseText ?? "[тело ответа не получено]");
            return result.ToString();
        }
    }
}
