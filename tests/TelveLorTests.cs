/*
 * Exercises a TelveLor client from end to end against the server at StandInServers.Url. Each test
 * opens its own connection through Connect, calls one group of API methods, and checks the parsed
 * results or the exception's type, message or inner message. Several tests write and then read
 * back: announcements, images, document processing, account records and users. They therefore
 * depend on the server keeping state between calls, and for the created user across connections
 * too. The fixed Guids name store, product, employee and document records that the server already
 * holds, and many tests share them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyveVio;
using Xunit;

namespace Security.Tests
{
    /// <summary>
    /// Every TelveLor job against the braratro stand-in, with its sample data.
    /// </summary>
    public class TelveLorTests
    {
        private static readonly Guid Store = new Guid("5a000000-0000-0000-0000-000000000001");
        private static readonly Guid Product1 = new Guid("9b000000-0000-0000-0000-000000000001");
        private static readonly Guid Product2 = new Guid("9b000000-0000-0000-0000-000000000002");
        private static readonly Guid Cook = new Guid("e1000000-0000-0000-0000-000000000001");
        private static readonly Guid Register = new Guid("d0000000-0000-0000-0000-000000000003");

        /// <summary>
        /// Each call makes a fresh, logged-in client. The defaults log in as the admin account, and
        /// tests pass other credentials to check a failed login or a newly created user. The caller
        /// owns the result and disposes of it with using.
        /// </summary>
        private static TelveLor Connect(string login = "admin", string password = "resto#test")
            => new TelveLor(StandInServers.Url, login, password);

        [Fact]
        public void ConnectsAndAuthorizesRetryingOnceWithTheSecondEditionSpelling()
        {
            using (var api = Connect())
            {
                // HeadersType 2 and the chain edition are what a successful login reports here.
                // CreatedUserCanLogIn relies on the same HeadersType value to prove that a login
                // worked.
                Assert.Equal(2, api.HeadersType);
                Assert.Equal("chain", api.ServerInfo.Edition);
            }
        }

        [Fact]
        public void WrongPasswordGivesTheAuthorizationError()
        {
            // The constructor itself throws on bad credentials, and it throws a plain Exception
            // rather than BraratroApiException. Assert.Throws matches the exact type, so the test
            // must name Exception.
            var error = Assert.Throws<Exception>(() => Connect(password: "wrong"));
            Assert.StartsWith("Ошибка авторизации: Wrong login or password", error.Message);
        }

        [Fact]
        public void ServerInfoComesFromTheServer()
        {
            // Get_Server_Info is static and needs only the URL, with no login.
            var info = TelveLor.Get_Server_Info(StandInServers.Url);
            Assert.Equal("Sample restaurant", info.ServerName);
            Assert.Equal("8.4.6021.0", info.Version);
        }

        [Fact]
        public void AnnouncementIsSavedReadBackAndDeleted()
        {
            using (var api = Connect())
            {
                var id = Guid.NewGuid();
                var day = new DateTime(2026, 7, 14);
                // Saving twice under the same id updates in place. The read-back must therefore
                // find exactly one entry, and that entry holds the second text in both its plain
                // and formatted forms.
                api.SaveOrUpdateAnnouncements(day, "first text", id);
                api.SaveOrUpdateAnnouncements(day, "second text", id);
                var read = api.GetAllAnnouncements(day).Where(a => a.ID == id).ToList();
                Assert.Single(read);
                Assert.Equal("second text", read[0].TextPlain);
                Assert.Contains("second text", read[0].TextFormatted);
                // A listing two days later must not include the entry, so announcements are
                // filtered by their day.
                Assert.DoesNotContain(api.GetAllAnnouncements_Short(day.AddDays(2)), a => a.ID == id);

                api.DeleteAnnouncements(id);
                Assert.DoesNotContain(api.GetAllAnnouncements_Short(day), a => a.ID == id);
            }
        }

        [Fact]
        public void ImageIsSavedLoadedAndDeleted()
        {
            using (var api = Connect())
            {
                var id = Guid.NewGuid();
                // The image string is compared verbatim on read, and the last argument is the
                // employee id.
                api.SaveOrUpdateImage(id, "QUJD", Cook);
                Assert.Equal("QUJD", api.Get_Image(id));
                api.Delete_Image(id);
                // After deletion a read throws BraratroApiException with the server's not-found
                // text instead of returning null.
                var error = Assert.Throws<BraratroApiException>(() => api.Get_Image(id));
                Assert.Contains("Image not found", error.Message);
            }
        }

        [Fact]
        public void LicensingStateIsRead()
        {
            using (var api = Connect())
            {
                var state = api.Get_Licensing_State();
                Assert.Equal("OK", state.LicenseStatus);
                Assert.Equal("SN-1001", state.InstalledOnlineLicense.SerialNumber);
                Assert.Equal(new List<string> { "Front", "Office" }, state.InstalledOnlineLicense.ModuleNames.Names);
            }
        }

        [Fact]
        public void SalesAndInvoicesAreListedWithinTheDatesByType()
        {
            using (var api = Connect())
            {
                // The single sale falls between 1 and 10 January. A range from 1 January returns
                // it with Sum 1200, while a range from 11 January returns nothing.
                var sales = api.Реализация(new DateTime(2026, 1, 1), new DateTime(2026, 2, 1));
                Assert.Equal(1200m, Assert.Single(sales).Sum);
                Assert.Empty(api.Реализация(new DateTime(2026, 1, 11), new DateTime(2026, 2, 1)));

                // Invoices are filtered by type as well as by dates: the same range gives one
                // incoming invoice and no outgoing ones. Amount (25) and SumWithoutNds (500) are
                // read as separate fields.
                var invoices = api.Накладные(new DateTime(2026, 1, 1), new DateTime(2026, 2, 1), InvoiceType.INCOMING_INVOICE);
                var invoice = Assert.Single(invoices);
                Assert.Equal(25m, invoice.Amount);
                Assert.Equal(500m, invoice.SumWithoutNds);
                Assert.Empty(api.Накладные(new DateTime(2026, 1, 1), new DateTime(2026, 2, 1), InvoiceType.OUTGOING_INVOICE));
            }
        }

        [Fact]
        public void MalformedNumberGivesTheMappersError()
        {
            using (var api = Connect())
            {
                // The 2001 range returns a sale whose sum text cannot be parsed. That parse
                // failure surfaces as the InnerException of a BraratroApiException, so the test
                // checks the inner message for the bad value.
                var error = Assert.Throws<BraratroApiException>(() => api.Реализация(new DateTime(2001, 1, 1), new DateTime(2001, 12, 31)));
                Assert.Contains("Некорректное значение sum '12,5x'", error.InnerException.Message);
            }
        }

        [Fact]
        public void SemiFinishedListsAndOneListAreRead()
        {
            using (var api = Connect())
            {
                var lists = api.Get_ВедомостиПолуфабрикатов(new DateTime(2026, 1, 1), new DateTime(2026, 2, 1));
                Assert.Equal("PR-3", Assert.Single(lists).Number);

                var list = api.Get_ВедомостьПолуфабрикатов(Register);
                Assert.Equal("Morning prep", list.Comment);
                // Items keep the server's order, Product1 then Product2, and an amount such as 4.5
                // is parsed as an exact decimal.
                Assert.Equal(new[] { Product1, Product2 }, list.Items.Items.Select(i => i.ProductId));
                Assert.Equal(4.5m, list.Items.Items[0].Amount);
            }
        }

        [Fact]
        public void UnknownDocumentGivesTheNon2xxStatusMessage()
        {
            using (var api = Connect())
            {
                // A random id is unknown, so the server answers 500. The exception keeps that
                // status code, and its message starts with the server's error text.
                var error = Assert.Throws<BraratroApiException>(() => api.Get_ВедомостьПолуфабрикатов(Guid.NewGuid()));
                Assert.Equal(System.Net.HttpStatusCode.InternalServerError, error.StatusCode);
                Assert.StartsWith("Document not found", error.Message);
            }
        }

        [Fact]
        public void ProcessAndUndoShowInLaterLists()
        {
            using (var api = Connect())
            {
                DateTime from = new DateTime(2026, 1, 1), to = new DateTime(2026, 2, 1);
                // Processing and undoing take the document id and its type name. The list view and
                // the single-document view must both show the change on the next read, and the
                // undo leaves the document unprocessed for the other tests that read it.
                api.ProcessDocuments(Register, "PREPARED_REGISTER");
                Assert.True(api.Get_ВедомостиПолуфабрикатов(from, to).Single().Processed);
                Assert.Equal("PROCESSED", api.Get_ВедомостьПолуфабрикатов(Register).Status);
                api.UndoProcessDocuments(Register, "PREPARED_REGISTER");
                Assert.False(api.Get_ВедомостиПолуфабрикатов(from, to).Single().Processed);
            }
        }

        [Fact]
        public void PurchaseReportTakesTheAskedSuppliersAndWholeDays()
        {
            using (var api = Connect())
            {
                var supplier1 = new Guid("c1000000-0000-0000-0000-000000000001");
                var supplier2 = new Guid("c1000000-0000-0000-0000-000000000002");
                // Asking for two suppliers over 1 to 20 January gives two rows in server order.
                // The first row has no supplier price, so SupplierPrice can be null.
                var rows = api.Отчёт_о_Закупках(new DateTime(2026, 1, 1), new DateTime(2026, 1, 20), new List<Guid> { supplier1, supplier2 });
                Assert.Equal(2, rows.Count);
                Assert.Equal(9.5m, rows[1].SupplierPrice);
                Assert.Null(rows[0].SupplierPrice);
                // Asking for the first supplier alone over the whole month yields a single row
                // priced 20, so only the requested suppliers are reported.
                Assert.Equal(20m, Assert.Single(api.Отчёт_о_Закупках(new DateTime(2026, 1, 1), new DateTime(2026, 1, 31), new List<Guid> { supplier1 })).Price);
            }
        }

        [Fact]
        public void CostPricesAreTheLatestForEachProduct()
        {
            using (var api = Connect())
            {
                // The call returns one latest cost per requested product at the given store: 20
                // for Product1 and 9 for Product2.
                var prices = api.Себестоимость(new List<Guid> { Product1, Product2 }, Store);
                Assert.Equal(20m, prices.Single(p => p.Product == Product1).Value);
                Assert.Equal(9m, prices.Single(p => p.Product == Product2).Value);
            }
        }

        [Fact]
        public void CostPriceChangeGivesBothDatesOrTheIncompleteError()
        {
            using (var api = Connect())
            {
                // Between 20 January and 10 February, Product1's cost price moves from 18 to 20.
                var change = api.Отчёт_Изменения_Себестоимости(new DateTime(2026, 1, 20), new DateTime(2026, 2, 10), Store);
                var first = change.Single(c => c.Product == Product1);
                Assert.Equal(18m, first.CostPriceOnDateOne);
                Assert.Equal(20m, first.CostPriceOnDateTwo);

                // Product 2 has no price before 15 January.
                var error = Assert.Throws<BraratroApiException>(() => api.Отчёт_Изменения_Себестоимости(new DateTime(2026, 1, 5), new DateTime(2026, 2, 10), Store));
                // When a product lacks a price on either date, the whole report fails rather than
                // returning a partial row, and the cause is in InnerException.
                Assert.Contains("неполные данные изменения себестоимости", error.InnerException.Message);
            }
        }

        [Fact]
        public void SalaryHistoryMergesAdjacentEqualPeriods()
        {
            using (var api = Connect())
            {
                // Adjacent periods of equal pay come back joined. The first entry runs from 1
                // January to 28 February, and the second has a steady salary of 35000.
                var history = api.Get_User_Sallary(Cook);
                Assert.Equal(2, history.Count);
                Assert.Equal(new DateTime(2026, 1, 1), history[0].DateFrom);
                Assert.Equal(new DateTime(2026, 2, 28), history[0].DateTo);
                Assert.Equal(35000m, history[1].SteadySalary);
            }
        }

        [Fact]
        public void CreatedUserCanLogIn()
        {
            using (var api = Connect())
                api.CreateUesr(Guid.NewGuid(), "waiter7", "secret7");
            using (var api = Connect("waiter7", "secret7"))
                Assert.Equal(2, api.HeadersType);
        }

        [Fact]
        public void AccountRecordCountsInBalancesWithTheSignTurned()
        {
            using (var api = Connect())
            {
                var account = Guid.NewGuid();
                var employee = Guid.NewGuid();
                // Fresh random ids guarantee that this account and employee start with no balance
                // entry.
                Assert.DoesNotContain(api.Get_Users_Балансы(account), b => b.UserID == employee);
                // The record is dated one minute in the past. Its amount of 70 then shows in the
                // employee's balance on this account as -70.
                api.Проводка_По_Счёту(Guid.NewGuid(), account, 70m, "bonus", Store, DateTime.Now.AddMinutes(-1), null, employee);
                Assert.Equal(-70m, api.Get_Users_Балансы(account).Single(b => b.UserID == employee).Balance);
            }
        }
    }
}
