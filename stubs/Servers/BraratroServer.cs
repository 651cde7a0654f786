// STAND-IN: the braratro server's XML API, as CyveVio.TelveLor calls it. Business data comes from
// the data file given on the command line; what callers write is kept in memory. Every answer is
// computed from that data and the request's arguments.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;

namespace Servers
{
    public sealed class BraratroServer
    {
        private readonly object sync = new object();
        private readonly XElement serverInfo;
        private readonly int headersType;
        private readonly Dictionary<string, string> users = new Dictionary<string, string>();
        private readonly List<XElement> announcements;
        private readonly Dictionary<string, string> images;
        private readonly XElement licensing;
        private readonly List<XElement> documents;
        private readonly List<XElement> purchases;
        private readonly List<XElement> costPrices;
        private readonly List<XElement> salaries;
        private readonly List<XElement> records;

        public BraratroServer(string dataPath)
        {
            var data = XDocument.Load(dataPath).Root;
            serverInfo = data.Element("serverInfo");
            headersType = (int)data.Element("headersType");
            foreach (var user in Items(data, "users"))
                users[(string)user.Attribute("login")] = Sha1((string)user.Attribute("password"));
            announcements = Items(data, "announcements");
            images = Items(data, "images").ToDictionary(i => (string)i.Attribute("id"), i => i.Value);
            licensing = data.Element("licensing") ?? new XElement("licensing");
            documents = Items(data, "documents");
            purchases = Items(data, "purchases");
            costPrices = Items(data, "costPrices");
            salaries = Items(data, "salaries");
            records = Items(data, "records");
        }

        private static List<XElement> Items(XElement data, string name)
            => (data.Element(name)?.Elements() ?? Enumerable.Empty<XElement>()).Select(e => new XElement(e)).ToList();

        public static string Sha1(string text)
        {
            using (var sha1 = SHA1.Create())
                return string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes(text)).Select(b => b.ToString("x2")));
        }

        public static string Failure(string message)
            => new XElement("result", new XElement("success", "false"), new XElement("errorString", message)).ToString();

        private static string Success(params object[] returnValue)
            => new XElement("result", new XElement("success", "true"),
                returnValue.Length == 0 ? null : new XElement("returnValue", returnValue)).ToString();

        private static DateTime Date(string text)
            => DateTimeOffset.Parse(text, CultureInfo.InvariantCulture).UtcDateTime;

        private static DateTime Date(XElement element) => Date(element.Value);

        private static decimal Number(string text) => decimal.Parse(text, CultureInfo.InvariantCulture);

        public string Answer(string method, string path, string methodName, NameValueCollection headers, string body, out int status)
        {
            status = 200;
            if (method == "GET" && path == "/resto/get_server_info.jsp")
                return new XElement("r", serverInfo.Elements()).ToString();
            if (method != "POST" || !path.StartsWith("/resto/services/"))
            {
                status = 404;
                return Failure("Unknown request " + method + " " + path);
            }

            bool chain = string.Equals((string)serverInfo.Element("edition"), "chain", StringComparison.OrdinalIgnoreCase);
            string edition = (headersType == 1 ? "" : "BRARATRO_") + (chain ? "CHAIN" : "RMS");
            if (headers["X-Resto-ServerEdition"] != edition)
                return "WRONG_EDITION";

            lock (sync)
            {
                string login = headers["X-Resto-LoginName"] ?? "";
                if (!users.TryGetValue(login, out var hash) || hash != headers["X-Resto-PasswordHash"])
                    return Failure("Wrong login or password for '" + login + "'");

                var args = XElement.Parse(body);
                string service = path.Substring("/resto/services/".Length) + "." + methodName;
                switch (service)
                {
                    case "authorization.authorize": return Success();
                    case "announcements.getAllAnnouncements": return GetAnnouncements(args);
                    case "announcements.saveOrUpdateAnnouncements": return SaveAnnouncements(args);
                    case "images.loadImageAsBase64": return LoadImage(args);
                    case "images.saveOrUpdateImage":
                        var image = args.Element("imageDto");
                        images[(string)image.Element("imageId")] = (string)image.Element("encodedImage");
                        return Success();
                    case "images.deleteImage":
                        if (!images.Remove((string)args.Element("imageID")))
                            throw new InvalidOperationException("Image not found: " + (string)args.Element("imageID"));
                        return Success();
                    case "licensing.getLicensingState": return Success(licensing.Nodes());
                    case "document.getIncomingDocumentsRecordsByDepartments": return GetDocuments(args);
                    case "document.getDocument": return GetDocument(args);
                    case "documentGroupOperation.processDocuments": return SetProcessed(args, true);
                    case "documentGroupOperation.undoProcessDocuments": return SetProcessed(args, false);
                    case "purchasingReport.buildReport": return BuildPurchaseReport(args);
                    case "store.getCostPricesByDateForPairs": return GetCostPricesForPairs(args);
                    case "store.getCostPricesByDepartments": return GetCostPriceChange(args);
                    case "employees.selectAllUsersBalances": return GetBalances(args);
                    case "employees.getPaymentStrategiesHistory":
                        return Success(salaries.Where(s => (string)s.Attribute("user") == (string)args.Element("user"))
                            .Select(s => new XElement("i", s.Elements())));
                    case "users.createUser":
                        var user = args.Element("user");
                        users[(string)user.Element("loginName")] = (string)user.Element("passwordHash");
                        return Success();
                    case "accounts.updateRegisterRecords": return AddRecord(args);
                    default:
                        status = 404;
                        return Failure("Unknown method " + service);
                }
            }
        }

        /// <summary>
        /// The announcements whose date range overlaps the asked one.
        /// </summary>
        private string GetAnnouncements(XElement args)
        {
            DateTime from = Date(args.Element("dateFrom")), to = Date(args.Element("dateTo"));
            return Success(announcements.Where(a => Date(a.Element("dateFrom")) <= to && Date(a.Element("dateTo")) >= from)
                .Select(a => new XElement(a)));
        }

        /// <summary>
        /// Inserts each announcement, or replaces the one with the same eid.
        /// </summary>
        private string SaveAnnouncements(XElement args)
        {
            foreach (var item in args.Element("announcements").Elements("i"))
            {
                announcements.RemoveAll(a => (string)a.Attribute("eid") == (string)item.Attribute("eid"));
                announcements.Add(new XElement(item));
            }
            return Success();
        }

        private string LoadImage(XElement args)
        {
            if (!images.TryGetValue((string)args.Element("imageID"), out var image))
                throw new InvalidOperationException("Image not found: " + (string)args.Element("imageID"));
            return Success(image);
        }

        private XElement FindDocument(string id)
            => documents.FirstOrDefault(d => (string)d.Element("documentID") == id)
               ?? throw new InvalidOperationException("Document not found: " + id);

        /// <summary>
        /// The documents of the asked type whose date lies within the asked range.
        /// </summary>
        private string GetDocuments(XElement args)
        {
            string type = (string)args.Element("docType");
            DateTime from = Date(args.Element("dateFrom")), to = Date(args.Element("dateTo"));
            return Success(documents
                .Where(d => (string)d.Element("type") == type && Date(d.Element("date")) >= from && Date(d.Element("date")) <= to)
                .Select(d => new XElement("i", d.Elements().Where(e => e.Name != "items"))));
        }

        /// <summary>
        /// One document, in the shape of a document card: its items and its processed state.
        /// </summary>
        private string GetDocument(XElement args)
        {
            var document = FindDocument((string)args.Element("id"));
            return Success(
                new XAttribute("eid", (string)document.Element("documentID")),
                new XElement("dateIncoming", (string)document.Element("date")),
                new XElement("documentNumber", (string)document.Element("number")),
                new XElement("status", (bool)document.Element("processed") ? "PROCESSED" : "NEW"),
                new XElement("comment", (string)document.Element("comment")),
                document.Element("items"));
        }

        private string SetProcessed(XElement args, bool processed)
        {
            var ids = args.Element("documentIds");
            var document = FindDocument((string)ids.Element("k"));
            if ((string)document.Element("type") != (string)ids.Element("v"))
                throw new InvalidOperationException("Document " + (string)ids.Element("k") + " is not of type " + (string)ids.Element("v"));
            document.SetElementValue("processed", processed ? "true" : "false");
            return Success();
        }

        /// <summary>
        /// The purchase rows from the start date up to, not including, the end date, for the asked
        /// suppliers.
        /// </summary>
        private string BuildPurchaseReport(XElement args)
        {
            DateTime from = Date(args.Element("dateFrom")), to = Date(args.Element("dateTo"));
            var suppliers = args.Element("suppliers")?.Elements("i").Select(i => i.Value).ToList() ?? new List<string>();
            return Success(purchases
                .Where(p => Date(p.Element("date")) >= from && Date(p.Element("date")) < to && suppliers.Contains((string)p.Element("supplier")))
                .Select(p => new XElement(p)));
        }

        /// <summary>
        /// The last price entry of a store or department and product at the date, or null.
        /// </summary>
        private XElement PriceAt(string store, string product, DateTime date)
            => costPrices
                .Where(p => (string)p.Attribute("store") == store && (string)p.Attribute("product") == product && Date((string)p.Attribute("date")) <= date)
                .OrderBy(p => Date((string)p.Attribute("date")))
                .LastOrDefault();

        private static XElement Cost(string name, decimal value)
            => new XElement(name, new XElement("value", value.ToString(CultureInfo.InvariantCulture)), new XElement("evaluative", "false"));

        private string GetCostPricesForPairs(XElement args)
        {
            DateTime date = Date(args.Element("date"));
            var answer = new List<XElement>();
            foreach (var key in args.Element("keys").Elements("i"))
            {
                string store = (string)key.Element("store"), product = (string)key.Element("product");
                var price = PriceAt(store, product, date);
                if (price == null)
                    continue;
                answer.Add(new XElement("k", new XElement("store", store), new XElement("product", product)));
                answer.Add(Cost("v", Number((string)price.Attribute("cost")) * (int)key.Element("amountFactor")));
            }
            // The keys come first, then the values, each in the same order.
            return Success(answer.Where(e => e.Name == "k"), answer.Where(e => e.Name == "v"));
        }

        /// <summary>
        /// For each product priced in the department: its cost and sale prices at both dates. A
        /// product with no price yet at a date has no cost element for it.
        /// </summary>
        private string GetCostPriceChange(XElement args)
        {
            string department = args.Element("departments").Element("i").Value;
            DateTime one = Date(args.Element("dateOne")), two = Date(args.Element("dateTwo"));
            var values = new List<XElement>();
            foreach (var product in costPrices.Where(p => (string)p.Attribute("store") == department).Select(p => (string)p.Attribute("product")).Distinct())
            {
                XElement first = PriceAt(department, product, one), second = PriceAt(department, product, two);
                values.Add(new XElement("v",
                    new XElement("product", product),
                    new XElement("dateOne", (string)args.Element("dateOne")),
                    new XElement("dateTwo", (string)args.Element("dateTwo")),
                    first == null ? null : Cost("costPriceOnDateOne", Number((string)first.Attribute("cost"))),
                    second == null ? null : Cost("costPriceOnDateTwo", Number((string)second.Attribute("cost"))),
                    new XElement("salePriceOnDateOne", (string)first?.Attribute("sale") ?? "0"),
                    new XElement("salePriceOnDateTwo", (string)second?.Attribute("sale") ?? "0")));
            }
            return Success(new XElement("i", values));
        }

        /// <summary>
        /// Per employee, the records of the asked account up to the date: what was booked to the
        /// account less what was booked from it.
        /// </summary>
        private string GetBalances(XElement args)
        {
            string account = (string)args.Element("account");
            DateTime date = Date(args.Element("dateAt"));
            var balances = records
                .Where(r => (string)r.Attribute("employee") != null && Date((string)r.Attribute("date")) <= date
                            && ((string)r.Attribute("to") == account || (string)r.Attribute("from") == account))
                .GroupBy(r => (string)r.Attribute("employee"))
                .Select(g => new
                {
                    Employee = g.Key,
                    Sum = g.Sum(r => ((string)r.Attribute("to") == account ? 1 : -1) * Number((string)r.Attribute("sum")))
                })
                .ToList();
            return Success(balances.Select(b => new XElement("k", b.Employee)),
                balances.Select(b => new XElement("v", b.Sum.ToString(CultureInfo.InvariantCulture))));
        }

        /// <summary>
        /// Books the record from its own account to the account of the request.
        /// </summary>
        private string AddRecord(XElement args)
        {
            var item = args.Element("recordsToAdd").Element("i");
            records.Add(new XElement("record",
                new XAttribute("from", (string)item.Element("account")),
                new XAttribute("to", (string)args.Element("account")),
                new XAttribute("sum", (string)item.Element("sum")),
                new XAttribute("date", (string)item.Element("date")),
                item.Element("counterAgent") == null ? null : new XAttribute("employee", (string)item.Element("counterAgent"))));
            return Success();
        }
    }
}
