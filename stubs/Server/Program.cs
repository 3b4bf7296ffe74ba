// Stand-in for the app's backend (the routes that dorlaLio's RestService calls) and for the
// payment gateway (RSA key and transaction routes), which can't be had here. Data lives in
// memory, seeded from seed.json; every reply is computed from it and from the request. No SMS,
// voice call or payment really happens: numbers get the status known without a carrier, and the
// gateway, as a billing stand-in, always answers unpaid.
using System.Security.Cryptography;
using System.Text.Json;
using ClosedXML.Excel;
using dorlaLio;
using dorlaLio.Models;

namespace ServerStandIn
{
    public class Account
    {
        public string AgentCode { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public int SmsCredits { get; set; }
        public int SmsUsed { get; set; }
        public int VoiceCredits { get; set; }
        public int VoiceUsed { get; set; }
        public List<string> SenderIds { get; set; } = new();
        public User User { get; set; }
    }

    public class Category : ContactCategories
    {
        public int Emp_ID { get; set; }
        public List<Contact> Contacts { get; set; } = new();
    }

    public class Campaign
    {
        public SMS_Campaign Head { get; set; }
        public int AgencyId { get; set; }
        public int EmpId { get; set; }
        public bool Voice { get; set; }
        public int Credits { get; set; }
        public List<(string Mobile, string Status)> Numbers { get; set; }
    }

    public class Seed
    {
        public Dictionary<string, string> Gateway { get; set; }
        public List<Account> Accounts { get; set; }
        public List<Country> Countries { get; set; }
        public List<Category> Categories { get; set; }
        public PriceList PriceList { get; set; }
        public List<SMS_Templates> Templates { get; set; }
    }

    public class Req
    {
        public int id { get; set; }
        public string mobile { get; set; }
        public string isForgot { get; set; }
        public string categories { get; set; }
        public string lang { get; set; }
        public string message { get; set; }
        public string fileName { get; set; }
    }

    public class Program
    {
        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var app = WebApplication.CreateBuilder(args).Build();
            var data = JsonSerializer.Deserialize<Seed>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            var store = new Store(data);
            app.MapPost("/api/{route}", (string route, HttpRequest request) => store.Api(route, request));
            app.MapPost("/gateway/getRSAKey", (HttpRequest request) => store.RsaKey(request.Form));
            app.MapPost("/gateway/transaction", (HttpRequest request) => store.Transaction(request.Form));
            return app;
        }
    }

    public class Store
    {
        readonly Seed data;
        readonly RSA gatewayKey = RSA.Create(2048);
        readonly Dictionary<string, string> otps = new();
        readonly Dictionary<string, byte[]> voiceFiles = new();
        readonly Dictionary<string, (List<string> Mobiles, List<string> Emails)> workbooks = new();
        readonly List<Campaign> campaigns = new();
        readonly List<Payment_Orders> orders = new();
        readonly object gate = new();
        int sequence = 100;

        public Store(Seed seed)
        {
            data = seed;
        }

        static readonly JsonSerializerOptions relaxed = new() { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly JsonSerializerOptions web = new(JsonSerializerDefaults.Web);

        static IResult Quoted(string text) => Results.Text(JsonSerializer.Serialize(text, relaxed), "application/json");

        static List<string> Split(string text, char separator) =>
            (text ?? "").Split(separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();

        Account Login(HttpRequest r) => data.Accounts.FirstOrDefault(a =>
            a.AgentCode == r.Headers["AgentCode"] && a.UserName == r.Headers["UserName"] && a.Password == r.Headers["Password"]);

        Account ByMobile(string mobile) => data.Accounts.FirstOrDefault(a => a.User.MobileNumber == mobile);

        public async Task<IResult> Api(string route, HttpRequest request)
        {
            string body = await new StreamReader(request.Body).ReadToEndAsync();
            T Body<T>() => JsonSerializer.Deserialize<T>(body, web);
            var r = Body<Req>();
            lock (gate)
            {
                switch (route)
                {
                    case "ValidateMobile": return ValidateMobile(r.mobile, r.isForgot == "Y");
                    case "GetOTPAgency": return NewAccount(r.mobile);
                    case "GetOTPForgotAgency": return ForgotAccount(r.mobile);
                }
                Account acc = Login(request);
                if (acc == null)
                    return Results.Unauthorized();
                switch (route)
                {
                    case "IsLogin": return Results.Json(acc.User);
                    case "GetCountries": return Results.Json(data.Countries);
                    case "GetContactCategories":
                        return Results.Json(data.Categories.Where(c => c.Emp_ID == r.id).Select(c => new ContactCategories
                        { Emp_Type_ID = c.Emp_Type_ID, Emp_Type = c.Emp_Type, User_ID = c.User_ID, OrderNo = c.OrderNo, Status = c.Status }));
                    case "GetContactCount": return Quoted(CategoryMobiles(r.id, r.categories).Count.ToString());
                    case "GetSenderIds": return Results.Json(acc.SenderIds.Select(s => new SenderIDs { SenderID = s }));
                    case "GetSMSBalance": return Quoted(acc.SmsCredits + "|" + acc.SmsUsed);
                    case "GetVoiceBalance": return Quoted(acc.VoiceCredits + "|" + acc.VoiceUsed);
                    case "GetUnicodeSMS": return Quoted(string.Concat((r.message ?? "").Select(c => ((int)c).ToString("X4"))));
                    case "SendSMS": return Results.Text(Send(acc, Body<SMS_Data>(), false));
                    case "SendVoice": return Results.Text(Send(acc, Body<SMS_Data>(), true));
                    case "SaveVoice":
                        var voice = Body<FileMast>();
                        voiceFiles[voice.FileName] = voice.filedata;
                        return Results.Json(new FileMast { FileName = voice.FileName, Agent_ID = voice.Agent_ID, empId = voice.empId, result = "Saved" });
                    case "SaveExcel": return SaveExcel(Body<FileMast>());
                    case "GetExcelCount":
                        if (!workbooks.TryGetValue(r.fileName ?? "", out var book))
                            return Results.NotFound();
                        return Quoted(book.Mobiles.Count + "," + book.Emails.Count + "`" + string.Join("~", book.Mobiles));
                    case "GetSMS_Campaign":
                        return Results.Json(campaigns.Where(c => c.EmpId == r.id && c.Head.Campaign_Status == "Scheduled").Select(c => c.Head));
                    case "DeleteOutBoxSMS": return Results.Text(DeleteOutbox(acc, r.id));
                    case "GetSMS_CampaignSent":
                        return Results.Json(campaigns.Where(c => c.AgencyId == r.id && c.Head.Campaign_Status == "Sent").Select(c => new SMS_Campaign
                        {
                            CampaignID = c.Head.CampaignID, ScheduleDateTime = c.Head.ScheduleDateTime, TdateTime = c.Head.TdateTime,
                            Campaign_Status = c.Head.Campaign_Status, SenderID = c.Head.SenderID, MobileNo = c.Credits.ToString(),
                            Message = string.Join(", ", c.Numbers.GroupBy(n => n.Status).Select(g => g.Key + ": " + g.Count()))
                        }));
                    case "GetSMS_CampaignMobiles":
                        return Results.Json(campaigns.Where(c => c.Head.CampaignID == r.id).SelectMany(c => c.Numbers)
                            .Select(n => new SMS_Campaign { CampaignID = r.id, MobileNo = n.Mobile, DeliveryStatus = n.Status }));
                    case "GetSMSTemplates": return Results.Json(data.Templates.Where(t => t.Emp_ID == r.id));
                    case "SaveSMSTemplate": return Results.Text(SaveTemplate(Body<SMS_Templates>()));
                    case "GetPriceList": return Results.Json(data.PriceList);
                    case "SavePayOrder":
                        var order = Body<Payment_Orders>();
                        order.order_Id = ++sequence;
                        order.order_date = DateTime.Now;
                        order.order_status = "Initiated";
                        orders.Add(order);
                        return Results.Json(order.order_Id);
                    case "GetPayOrder":
                        var found = orders.FirstOrDefault(o => o.order_Id == r.id);
                        return found == null ? Results.NotFound() : Results.Json(found);
                }
                return Results.NotFound();
            }
        }

        IResult ValidateMobile(string mobile, bool forgot)
        {
            Account acc = ByMobile(mobile);
            if (forgot ? acc == null : acc != null)
                return Quoted(forgot ? "Mobile number not registered" : "Activated");
            string otp = RandomNumberGenerator.GetInt32(100000, 1000000).ToString();
            otps[mobile] = otp;
            return Quoted("-" + otp);
        }

        static IResult Credentials(Account acc) => Quoted(acc.AgentCode + "!" + acc.UserName + "!" + acc.Password);

        IResult NewAccount(string mobile)
        {
            if (mobile == null || !otps.Remove(mobile) || ByMobile(mobile) != null)
                return Results.BadRequest();
            int id = data.Accounts.Max(a => a.User.Agency_ID) + 1;
            var acc = new Account
            {
                AgentCode = "AG" + id.ToString("D3"),
                UserName = "user" + id,
                Password = Convert.ToHexString(RandomNumberGenerator.GetBytes(4)).ToLower(),
                User = new User
                {
                    Agency_ID = id, Agency_Name = "Agency " + mobile, Emp_ID = id, User_ID = id, MobileNumber = mobile, email_ID = "",
                    Categories = data.Accounts[0].User.Categories, Status = "Active", Device_Type = "Mobile", IsLogin = true
                }
            };
            data.Accounts.Add(acc);
            return Credentials(acc);
        }

        IResult ForgotAccount(string mobile)
        {
            Account acc = ByMobile(mobile);
            if (mobile == null || acc == null || !otps.Remove(mobile))
                return Results.BadRequest();
            return Credentials(acc);
        }

        List<string> CategoryMobiles(int empId, string categories)
        {
            var ids = Split(categories, ',');
            return data.Categories.Where(c => c.Emp_ID == empId && ids.Contains(c.Emp_Type_ID.ToString()))
                .SelectMany(c => c.Contacts).Select(c => c.Mobile).Distinct().ToList();
        }

        static bool ValidLength(string mobile)
        {
            string digits = mobile.Replace("+", "");
            return digits.All(char.IsDigit) && digits.Length >= 10 && digits.Length <= 13;
        }

        string Send(Account acc, SMS_Data d, bool voice)
        {
            List<string> mobiles = d.type switch
            {
                "typing" => Split(d.file, ','),
                "excel" => (d.file ?? "").StartsWith("Mobiles~") ? Split(d.file.Split('~')[2], ',')
                    : workbooks.TryGetValue(d.file ?? "", out var book) ? book.Mobiles : new List<string>(),
                "cb" => CategoryMobiles(d.Emp_ID, d.file),
                _ => new List<string>()
            };
            if (mobiles.Count == 0)
                return "No mobile numbers to send to.";
            string kind = voice ? "Voice SMS" : "Text SMS";
            if (voice && !voiceFiles.ContainsKey(Path.GetFileName(d.senderID ?? "")))
                return "Voice file not uploaded.";
            int parts = voice ? 1 : Math.Max(1, (int)Math.Ceiling((d.message ?? "").Length / 160.0));
            int need = mobiles.Count(ValidLength) * parts;
            int available = voice ? acc.VoiceCredits : acc.SmsCredits;
            if (need > available)
                return "Insufficient " + kind + " credits: " + need + " needed, " + available + " available.";
            Charge(acc, voice, need);

            bool later = d.schtime > DateTime.Now.AddMinutes(1);
            var campaign = new Campaign
            {
                AgencyId = acc.User.Agency_ID, EmpId = d.Emp_ID, Voice = voice, Credits = need,
                Numbers = mobiles.Select(m => (m, !ValidLength(m) ? "Invalid" : later ? "NotStarted" : "Send")).ToList(),
                Head = new SMS_Campaign
                {
                    CampaignID = ++sequence, ScheduleDateTime = d.schtime, TdateTime = later ? default : DateTime.Now,
                    Campaign_Status = later ? "Scheduled" : "Sent", SenderID = voice ? Path.GetFileName(d.senderID) : d.senderID, Message = d.message
                }
            };
            campaigns.Add(campaign);

            var template = (d.mobilecol ?? "").Split('~');
            if (template.Length > 1 && !data.Templates.Any(t => t.Emp_ID == d.Emp_ID && t.TemplateName == template[1]))
                SaveTemplate(new SMS_Templates { Emp_ID = d.Emp_ID, TemplateName = template[1], Message = d.message, Device_Type = "Mobile" });
            var category = (d.lang ?? "").Split('|');
            if (category.Length > 2)
                SaveCategory(acc, d.Emp_ID, category[1], category[2]);
            return "Transaction Successful. " + kind + " campaign " + campaign.Head.CampaignID + (later ? " scheduled." : " sent.");
        }

        /// <summary>Moves credits from the account's balance to its used count; a negative count refunds.</summary>
        static void Charge(Account acc, bool voice, int credits)
        {
            if (voice) { acc.VoiceCredits -= credits; acc.VoiceUsed += credits; }
            else { acc.SmsCredits -= credits; acc.SmsUsed += credits; }
        }

        void SaveCategory(Account acc, int empId, string key, string names)
        {
            var category = data.Categories.FirstOrDefault(c => c.Emp_ID == empId && (c.Emp_Type_ID.ToString() == key || c.Emp_Type == key));
            if (category == null)
            {
                category = new Category
                {
                    Emp_Type_ID = data.Categories.Max(c => c.Emp_Type_ID) + 1, Emp_Type = key, User_ID = acc.User.User_ID,
                    OrderNo = data.Categories.Count(c => c.Emp_ID == empId) + 1, Status = "Active", Emp_ID = empId
                };
                data.Categories.Add(category);
            }
            foreach (var pair in Split(names, '~').Select(n => n.Split('`')))
            {
                if (!category.Contacts.Any(c => c.Mobile == pair[0]))
                    category.Contacts.Add(new Contact { Mobile = pair[0], DisplayName = pair.Length > 1 ? pair[1] : "" });
            }
        }

        IResult SaveExcel(FileMast file)
        {
            var mobiles = new List<string>();
            var emails = new List<string>();
            try
            {
                using var book = new XLWorkbook(new MemoryStream(file.filedata));
                foreach (var cell in book.Worksheet(1).CellsUsed())
                {
                    string text = cell.GetFormattedString().Trim();
                    string number = text.Replace(" ", "").Replace("-", "");
                    if (text.Contains('@'))
                        emails.Add(text);
                    else if (number.Replace("+", "").Length > 0 && number.Replace("+", "").All(char.IsDigit))
                        mobiles.Add(number);
                }
            }
            catch (Exception)
            {
                return Results.BadRequest("Not an Excel workbook.");
            }
            string name = ++sequence + "_" + file.FileName;
            workbooks[name] = (mobiles, emails);
            return Results.Json(new FileMast
            {
                FileName = name, Agent_ID = file.Agent_ID, empId = file.empId, result = "Saved",
                noofExcelMobileRows = mobiles.Count, noofExcelEmailRows = emails.Count
            });
        }

        string DeleteOutbox(Account acc, int id)
        {
            var campaign = campaigns.FirstOrDefault(c => c.Head.CampaignID == id && c.Head.Campaign_Status == "Scheduled" && c.AgencyId == acc.User.Agency_ID);
            if (campaign == null)
                return "Campaign " + id + " not found in the outbox.";
            campaigns.Remove(campaign);
            Charge(acc, campaign.Voice, -campaign.Credits);
            return "Campaign " + id + " deleted successfully.";
        }

        string SaveTemplate(SMS_Templates template)
        {
            if (template.Id == 0)
            {
                template.Id = data.Templates.Select(t => t.Id).DefaultIfEmpty(0).Max() + 1;
                template.Posted_Time = DateTime.Now;
                data.Templates.Add(template);
                return "Template saved successfully.";
            }
            var existing = data.Templates.FirstOrDefault(t => t.Id == template.Id && t.Emp_ID == template.Emp_ID);
            if (existing == null)
                return "Template not found.";
            existing.TemplateName = template.TemplateName;
            existing.Message = template.Message;
            existing.Posted_Time = DateTime.Now;
            return "Template updated successfully.";
        }

        public IResult RsaKey(IFormCollection form)
        {
            lock (gate)
            {
                if (form["access_code"] != data.Gateway["AccessCode"])
                    return Results.StatusCode(403);
                if (!orders.Any(o => o.order_Id.ToString() == form["order_id"]))
                    return Results.NotFound();
                return Results.Text(Convert.ToBase64String(gatewayKey.ExportSubjectPublicKeyInfo()));
            }
        }

        /// <summary>
        /// The gateway's payment page. As a billing stand-in it takes no payment: the order is
        /// marked failed, whatever was posted.
        /// </summary>
        public IResult Transaction(IFormCollection form)
        {
            lock (gate)
            {
                var order = orders.FirstOrDefault(o => o.order_Id.ToString() == form["order_id"]);
                if (order == null || form["access_code"] != data.Gateway["AccessCode"] || form["merchant_id"] != data.Gateway["MerchantId"])
                    return Results.StatusCode(403);
                string plain = System.Text.Encoding.UTF8.GetString(gatewayKey.Decrypt(Convert.FromBase64String(form["enc_val"]), RSAEncryptionPadding.Pkcs1));
                var fields = Split(plain, '&').Select(p => p.Split('=', 2)).ToDictionary(p => p[0], p => p.Length > 1 ? p[1] : "");
                order.amount = decimal.Parse(fields.GetValueOrDefault("amount", "0"), System.Globalization.CultureInfo.InvariantCulture);
                order.currency = fields.GetValueOrDefault("currency", "");
                order.billing_tel = form["billing_tel"];
                order.billing_email = form["billing_email"];
                order.tracking_id = (++sequence).ToString();
                order.trans_date = DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss");
                order.order_status = "Failure";
                order.status_message = "Unpaid";
                order.failure_message = "No payment was taken: this gateway is a stand-in.";
                return Results.Text("Failure");
            }
        }
    }
}
