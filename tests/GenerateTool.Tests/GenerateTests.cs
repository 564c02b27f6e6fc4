/*
 * Drives the Generate window through its controls and checks message box texts, control contents
 * and the files written to a new Shop* folder on the desktop. Each test gets a fresh temporary
 * working directory, writes DataSource.json there, creates the form and clicks buttons inside
 * Closing, which dismisses any MessageBox and returns its text. Binding reads Shop.json from a
 * SqlServer.Server listener started once for the run, while a port with nothing listening makes
 * binding fail. Test parallelization is disabled for the assembly, so tests never race over the
 * process-wide current directory or the desktop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Windows.Forms;
using GenerateTool;
using GenerateTool.DB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GenerateTool.Tests
{
    /// <summary>
    /// xUnit creates one instance per test, so the constructor and Dispose bracket each test with
    /// its own directory and forms.
    /// </summary>
    public class GenerateTests : IDisposable
    {
        // The SQL Server stand-in, serving stubs/SqlServer/Shop.json on a free port for the whole run.
        static readonly int Port = ((IPEndPoint)SqlServer.Server.Start(0, new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Shop.json") }).LocalEndpoint).Port;

        readonly string directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        readonly List<Form> forms = new List<Form>();

        public GenerateTests()
        {
            Directory.CreateDirectory(directory);
            // DataSource.json is read and written by relative path, so moving the current
            // directory keeps each test's file apart.
            Environment.CurrentDirectory = directory;
        }

        public void Dispose()
        {
            forms.ForEach(f => f.Dispose());
            Directory.Delete(directory, true);
        }

        /// <summary>Runs the action and closes each MessageBox it raises from a WinForms timer; returns their texts.</summary>
        static List<string> Closing(Action action)
        {
            var messages = new List<string>();
            var timer = new Timer { Interval = 50 };
            // A modal MessageBox runs its own message loop, which still dispatches this timer's
            // ticks on the UI thread; that is how the box gets closed and action returns.
            timer.Tick += (s, e) =>
            {
                // ToList takes a snapshot, since closing a box removes it from OpenForms while it
                // is being enumerated.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    // Mono draws a MessageBox's text itself and keeps it in this field.
                    messages.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    box.Close();
                }
            };
            timer.Start();
            action();
            timer.Stop();
            timer.Dispose();
            return messages;
        }

        /// <summary>The window as Program creates it, shown so that its buttons can be clicked.</summary>
        Generate Open(string dataSource, out List<string> messages)
        {
            // With null no DataSource.json is written, so the form starts with no data source to
            // select.
            if (dataSource != null)
                File.WriteAllText("DataSource.json", dataSource);
            Generate form = null;
            // The constructor runs inside Closing because it can raise a box itself, as it does
            // for an unparsable DataSource.json.
            messages = Closing(() => form = new Generate());
            forms.Add(form);
            form.Show();
            return form;
        }

        Generate Open(int port)
        {
            // One data source keyed Shop whose Initial Catalog picks Shop.json by file name;
            // Connect Timeout=2 keeps a refused connection short.
            return Open($"[{{\"Key\":\"Shop\",\"Value\":\"Data Source=127.0.0.1,{port};Initial Catalog=Shop;User ID=sa;Password=sa;Connect Timeout=2\"}}]", out _);
        }

        /// <summary>
        /// Port 0 lets the system pick a free port; the listener is stopped at once, so connecting
        /// there is refused.
        /// </summary>
        static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            listener.Stop();
            return ((IPEndPoint)listener.LocalEndpoint).Port;
        }

        /// <summary>
        /// Snapshots taken before and after generating reveal the folder Generate created; with no
        /// desktop the list is empty.
        /// </summary>
        static string[] DesktopFolders()
        {
            string desktop = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            return Directory.Exists(desktop) ? Directory.GetDirectories(desktop, "Shop*") : new string[0];
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            // Controls.Find searches nested controls, and Single throws when the name is missing
            // or repeated.
            return (T)form.Controls.Find(name, true).Single();
        }

        static List<string> Click(Form form, string button)
        {
            return Closing(() => Find<Button>(form, button).PerformClick());
        }

        static IEnumerable<CheckBox> Boxes(Form form, string panel)
        {
            return Find<Panel>(form, panel).Controls.Cast<CheckBox>();
        }

        [Fact]
        public void Lists_the_display_names_of_DataSource_json_and_selects_the_first()
        {
            var form = Open("[{\"Key\":\"First\",\"Value\":\"Data Source=a\"},{\"Key\":\"Second\",\"Value\":\"Data Source=b\"}]", out var messages);
            var box = Find<ComboBox>(form, "CBDataSource");

            Assert.Empty(messages);
            Assert.Equal(new[] { "First", "Second" }, box.Items.Cast<object>().Select(box.GetItemText));
            Assert.Equal("First", box.Text);
        }

        [Fact]
        public void An_unparsable_DataSource_json_is_reported_and_overwritten_with_the_sample()
        {
            var form = Open("not json", out var messages);

            Assert.Equal(new[] { "数据源读取失败,请查看DataSource.json文件" }, messages);
            Assert.Empty(Find<ComboBox>(form, "CBDataSource").Items);
            Assert.Equal("[{\"Key\":\"示例数据源\",\"Value\":\"数据库连接\"}]", File.ReadAllText("DataSource.json"));
        }

        [Fact]
        public void Binding_lists_the_tables_and_views_sorted_and_names_the_database()
        {
            var form = Open(Port);

            Assert.Equal(new[] { "绑定成功" }, Click(form, "Determine"));
            // Table boxes are named after the tables and sorted by name: OperationLog precedes
            // Order since p comes before r at the second letter.
            Assert.Equal(new[] { "OperationLog", "Order", "OrderItem" }, Boxes(form, "PTables").Select(c => c.Name));
            Assert.Equal(new[] { "OrderSummary" }, Boxes(form, "PView").Select(c => c.Text));
            Assert.Equal("Shop表", Find<Label>(form, "lblTable").Text);
            Assert.Equal("Shop视图", Find<Label>(form, "lblView").Text);
        }

        [Fact]
        public void Binding_fails_without_a_data_source_or_a_server_and_leaves_the_panels()
        {
            Assert.Equal(new[] { "请先选择一个数据源" }, Click(Open(null, out _), "Determine"));

            // A server that refuses the connection leaves the table panel empty and its label at
            // the waiting text.
            var form = Open(FreePort());
            Assert.Equal(new[] { "绑定数据源出错" }, Click(form, "Determine"));
            Assert.Empty(Boxes(form, "PTables"));
            Assert.Equal("等待绑定数据源-表", Find<Label>(form, "lblTable").Text);
        }

        [Fact]
        public void Tick_all_and_none_act_on_their_own_panel()
        {
            var form = Open(Port);
            Click(form, "Determine");

            // Each tick-all and tick-none button touches only its own panel, checked here against
            // the other panel's state.
            Click(form, "BtnSelectAll");
            Assert.All(Boxes(form, "PTables"), c => Assert.True(c.Checked));
            Assert.All(Boxes(form, "PView"), c => Assert.False(c.Checked));
            Click(form, "BtnSelectAllView");
            Click(form, "BtnNotAtAll");
            Assert.All(Boxes(form, "PTables"), c => Assert.False(c.Checked));
            Assert.All(Boxes(form, "PView"), c => Assert.True(c.Checked));
            Click(form, "BtnNotAtAllView");
            Assert.All(Boxes(form, "PView"), c => Assert.False(c.Checked));
        }
    
        [Fact]
        public void Generate_writes_the_ticked_entities_and_the_context_by_the_rules()
        {
            var form = Open(Port);
            Click(form, "Determine");
            Click(form, "BtnSelectAll");
            Click(form, "BtnSelectAllView");
            // The comma-separated using list becomes two using lines in the given order, ahead of
            // using System.
            Find<TextBox>(form, "txtNamespace").Text = "Shop.Entities";
            Find<TextBox>(form, "txtNamespaceView").Text = "Shop.Views";
            Find<TextBox>(form, "txtTableUsing").Text = "Shop.Enums, System.Text";
            var before = DesktopFolders();

            Assert.Equal(new[] { "文件已存放在桌面" }, Click(form, "BtnGenerate"));
            // Except against the earlier snapshot finds the folder made by this click; Single
            // fails if none or several appeared.
            string folder = DesktopFolders().Except(before).Single();
            try
            {
                Func<string, string> read = name => File.ReadAllText(Path.Combine(folder, name)).Replace("\r\n", "\n");
                // OperationLog has no key and is left out.
                Assert.Equal(new[] { "Order.cs", "OrderItem.cs", "OrderSummary.cs", "ShopContext.cs" }, Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(n => n));
                string order = read("Order.cs");
                Assert.StartsWith("using Shop.Enums;\nusing System.Text;\nusing System;\n", order);
                Assert.Contains("    /// 订单\n    /// 下单时生成\n    /// </summary>\n    [Table(\"Order\")]\n    public class Order\n", order);
                Assert.Contains("        [Key]\n        [DatabaseGenerated(DatabaseGeneratedOption.Identity)]\n        [Required]\n        [Column(name: \"Id\")]\n        public int Id { get; set; }", order);
                // A column named like its class becomes Order1, since a C# member may not share
                // its enclosing type's name; its Length 50 gives MaxLength(50).
                Assert.Contains("        [Description(\"订单号\")]\n        [Required]\n        [MaxLength(50)]\n        [Column(name: \"Order\")]\n        public string Order1 { get; set; }", order);
                Assert.Contains("        [Column(name: \"Amount\")]\n        public decimal? Amount { get; set; }", order);
                Assert.Contains("        [Column(name: \"PaidTime\", TypeName = \"datetime\")]\n        public DateTime? PaidTime { get; set; }", order);
                // The alias column keeps the alias name as its type and its base type in TypeName;
                // not null gives Required.
                Assert.Contains("        [Required]\n        [Column(name: \"State\", TypeName = \"varchar(20)\")]\n        public OrderState State { get; set; }", order);
                // OrderItem's key has two columns, so it gets no [Key] attribute; the context
                // declares it with HasKey instead.
                Assert.DoesNotContain("[Key]", read("OrderItem.cs"));
                // The view goes to the view namespace, without DatabaseGenerated, and the context
                // marks it with HasNoKey.
                string view = read("OrderSummary.cs");
                Assert.Contains("namespace Shop.Views\n", view);
                Assert.DoesNotContain("DatabaseGenerated", view);
                string context = read("ShopContext.cs");
                // With tables ticked the context lives in the table namespace and imports the view
                // namespace first.
                Assert.StartsWith("using Shop.Views;\n", context);
                Assert.Contains("namespace Shop.Entities\n{\n    public class ShopContext: DbContext\n", context);
                Assert.Contains("        public DbSet<OrderItem> OrderItem { get; set; }", context);
                Assert.Contains("            modelBuilder.Entity<OrderItem>(entity =>\n            {\n                entity.HasKey(e => new { e.OrderId, e.ProductId });", context);
                Assert.Contains("            modelBuilder.Entity<OrderSummary>(entity =>\n            {\n                entity.HasNoKey();", context);
                Assert.DoesNotContain("OperationLog", context);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Generate_writes_nothing_unbound_or_with_views_ticked_and_no_view_namespace()
        {
            var form = Open(Port);
            var before = DesktopFolders();

            // Unbound, the click only reports; after binding, ticked views with an empty view
            // namespace stop generation too.
            Assert.Equal(new[] { "请先绑定数据源" }, Click(form, "BtnGenerate"));
            Click(form, "Determine");
            Click(form, "BtnSelectAllView");
            Assert.Equal(new[] { "请输入视图命名空间" }, Click(form, "BtnGenerate"));
            Assert.Equal(before, DesktopFolders());
        }

        [Fact]
        public void Generate_with_views_alone_puts_the_context_in_the_view_namespace()
        {
            var form = Open(Port);
            Click(form, "Determine");
            Click(form, "BtnSelectAllView");
            Find<TextBox>(form, "txtNamespaceView").Text = "Shop.Views";
            var before = DesktopFolders();

            Assert.Equal(new[] { "文件已存放在桌面" }, Click(form, "BtnGenerate"));
            string folder = DesktopFolders().Except(before).Single();
            string context = File.ReadAllText(Path.Combine(folder, "ShopContext.cs")).Replace("\r\n", "\n");
            Directory.Delete(folder, true);
            // With only views the context moves to the view namespace and needs no using for it.
            Assert.StartsWith("using System;\n", context);
            Assert.Contains("namespace Shop.Views\n{\n    public class ShopContext: DbContext\n", context);
        }

        [Fact]
        public void Names_that_are_no_identifiers_are_converted_and_others_kept()
        {
            Assert.Equal("Order", DBInfoHelper.ConvertTableName("Order"));
            // The space becomes '_', and the leading digit in 2024Shop gets a '_' in front through
            // ConvertDatabaseName, which applies the table rules.
            Assert.Equal("Order_Detail", DBInfoHelper.ConvertTableName("Order Detail"));
            Assert.Equal("_2024Shop", DBInfoHelper.ConvertDatabaseName("2024Shop"));
        }
    }
}
