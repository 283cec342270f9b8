/*
 * Runs the main window of a WPF administration panel that monitors and controls a Windows client
 * service and its updater service, shows their status, runs diagnostics, and edits the shared
 * configuration and hour schedule. The constructor builds the tray icon, loads the configuration
 * into an editable copy bound to the form, and watches the schedule file. Window_Loaded then
 * requires administrator rights, starts the service monitors and the diagnostics object, and sends
 * the client log to the on-screen list. Status arrives from monitor events and from WCF callbacks
 * of the service, which this window receives as WCFIPCCallback. Most of these paths end in bound
 * properties, the tray icon or Dispatcher.Invoke, because many of them run off the UI thread.
 * Configuration edits are tracked by flags, checked by the save command, written through the
 * configuration manager, and announced to a running service over IPC.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.ServiceModel;
using System.ServiceProcess;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Win32;
using PanelAdmin.Logika;
using PanelAdmin.Logika.Diagnostyka;
using PanelAdmin.SerwisIPC;
using PanelAdmin.Zasoby;
using Wspolny.DAL;
using Wspolny.Komunikaty;
using Wspolny.Logika.DziennikiZdarzen;
using Wspolny.Logika.Konfiguracja;
using ZSDKlient.Logika.IPC;
using System.Xml;
using System.Xml.Linq;
using ContextMenuStrip = System.Windows.Forms.ContextMenuStrip;
using Icon = System.Drawing.Icon;
using MouseButtons = System.Windows.Forms.MouseButtons;
using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
using NotifyIcon = System.Windows.Forms.NotifyIcon;
using ToolStripMenuItem = System.Windows.Forms.ToolStripMenuItem;
using ToolStripSeparator = System.Windows.Forms.ToolStripSeparator;

namespace PanelAdmin
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, WCFIPCCallback, INotifyPropertyChanged
    {
        #region Pola

        // Pola zawierajace ikone i menu zasobnika
        private NotifyIcon fIkonaZasobnik;
        /// <summary>
        /// The constructor fills this menu with Start, Stop, Restart, a separator and Close. Close
        /// sets fWyjdzBezMinimalizacji before closing the window, which changes the exit dialog
        /// shown by Window_Closing.
        /// </summary>
        private ContextMenuStrip fMenuIkonaZasobnik;

        // Pole zawierajace klienta IPC
        private WCFIPCClient fKlientIPC;

        // Pole zawierajace dziennik zdarzen klienta
        private DziennikZdarzenKlientaKom fDziennikKlienta;

        // Pole zawierajace menadzer odczytu konfiguracji
        private ManagerKonfiguracji fManagerKonfig;

        // Pole zawierajace najswiezsza zawartosc konfiugracji
        private Konfiguracja fKonfigPanel;

        // Pole zawierajace monitor uslugi
        private MonitorUslugi fUslugaStatusMonitor;

        // Pole zawierajace monitor uslugi aktualizatora
        private MonitorUslugiAkt fUslugaAktStatusMonitor;

        /// <summary>
        /// True means the form has no unsaved edits. The change handlers clear it only while the
        /// configuration tab (index 2) is selected, and DodajGodzine and UsunGodziny clear it too.
        /// Saving and restoring set it back to true. While it is true, ZapiszKonfig_CanExecute
        /// skips validation and the cancel link stays disabled.
        /// </summary>
        private bool fIgnorujZmiane = true;
        /// <summary>
        /// Assigned only in Window_Loaded, so it stays null until the window has loaded with
        /// administrator rights. Window_Closing reads that null as "nothing to shut down".
        /// </summary>
        private Diagnostyka fDiagnostyka;

        /// <summary>
        /// Set when the window is closed from the tray menu. While it is true, the exit dialog
        /// hides its minimize button. Cancelling the exit clears it again.
        /// </summary>
        private bool fWyjdzBezMinimalizacji;
        /// <summary>
        /// Set by KonfigUsluga_PropertyChanged on any change to the service, agent or
        /// database-connection settings. ZapiszKonfiguracje asks a running service to reread its
        /// configuration only while this is set, and then clears it. PrzywrocKonfiguracje clears it
        /// as well.
        /// </summary>
        private bool fInformujUslugeOKonfig;
        /// <summary>
        /// When true, ZapiszKonfiguracje shows a message with the restart text after writing the
        /// file and then resets this flag to false.
        /// </summary>
        private bool fInformujWymRestartUslugi;

        /// <summary>
        /// These six values drive the error markers of the configuration groups. Hidden means the
        /// group has no validation error. ZapiszKonfig_CanExecute switches a marker to Visible
        /// while its group has an error, and PrzywrocKonfiguracje hides them again.
        /// </summary>
        private Visibility fCzyPolaczenieSerwerZwalidowane = Visibility.Hidden;
        private Visibility fCzyUstawieniaZSAZwalidowane = Visibility.Hidden;
        private Visibility fCzyPolaczenieKatalWymZwalidowane = Visibility.Hidden;
        private Visibility fCzyDziennikZdarzenZwalidowany = Visibility.Hidden;
        private Visibility fCzyPanelAdminZwalidowany = Visibility.Hidden;
        private Visibility fCzyPolaczenieZBazaZwalidowane = Visibility.Hidden;

        /// <summary>
        /// Holds the last server status. It starts as Sprawdzanie and StartUsluga resets it to that
        /// value. A stopped service sets it to Wyłączony, and SerwerStatusDoGUI stores what the
        /// service reports.
        /// </summary>
        private SerwerStatus fCzyOstUdanePolSerwer = SerwerStatus.Sprawdzanie;
        /// <summary>
        /// The tray icon is switched to OK from the service, agent or server handlers only when
        /// this is Poprawne, the server is Dostepny and the client service is running.
        /// </summary>
        private AgentStatus fCzyOstUdanePolAgent = AgentStatus.Nieznane;
        /// <summary>
        /// The hint texts show this placeholder until the first status is set. After that, the
        /// status setters overwrite them with the enum name.
        /// </summary>
        private String fOstUdanePolAgentHint = "brak informacji";
        private String fOstUdanePolIrapHint = "brak informacji";
        private String fCzasOdpAgent = "";
        private String fKomunikatAgent = "";
        /// <summary>
        /// Unknown until the service reports on iRap. While it is Nieznane and the service runs,
        /// each agent status change asks the service to check iRap.
        /// </summary>
        private IrapStatus fCzyOstUdanePolIrap = IrapStatus.Nieznane;
        /// <summary>
        /// Records the state last applied to the tray icon. It starts as true, so the constructor's
        /// call with false gets past the change check in UstawIkonaZasobnik and loads the error
        /// icon.
        /// </summary>
        private bool fCzyOstStatusyPrawidlowe = true;
        /// <summary>
        /// These statuses back the diagnostics properties below. HyperlinkUruchomDiagn_Click resets
        /// them to Nieznany, and fDiagnostyka_OnLogDiagnostykaChange sets each one from the owner
        /// status of a diagnostics log entry.
        /// </summary>
        private DiagnStatus fPolaczenieZUslugaStatus = DiagnStatus.Nieznany;
        private DiagnStatus fPolaczenieZUslugaAktStatus = DiagnStatus.Nieznany;
        private DiagnStatus fPolaczenieZAgentemStatus = DiagnStatus.Nieznany;
        private DiagnStatus fPolaczenieZIrapStatus = DiagnStatus.Nieznany;
        private DiagnStatus fCertyfikatyStatus = DiagnStatus.Nieznany;
        private DiagnStatus fPolaczenieZSerweremStatus = DiagnStatus.Nieznany;
        private DiagnStatus fZgodnoscWersji = DiagnStatus.Nieznany;
        private DiagnStatus fCertSerwerStatus = DiagnStatus.Nieznany;
        private DiagnStatus fCertKlientStatus = DiagnStatus.Nieznany;

        // Pole zawierajace liste zdarzen dziennika
        ObservableCollection<ZdarzenieDziennika> fListaZdarzenDz;
        /// <summary>
        /// Watches the application directory for the schedule file. Created and Changed reload the
        /// hour list, and Deleted empties it. ZapiszHarmonogram turns events off while it rewrites
        /// the file itself.
        /// </summary>
        private FileSystemWatcher watcher;

        /// <summary>
        /// Each bindable property below follows the same pattern. It stores the value and then
        /// raises PropertyChanged with its own name, so bindings on this window refresh.
        /// </summary>
        public DiagnStatus CertSerwerStatus {
            get => fCertSerwerStatus;
            set {
                fCertSerwerStatus = value;
                FirePropertyChanged("CertSerwerStatus");
            }
        }

        /// <summary>
        /// The constructor creates this collection before InitializeComponent, so it already exists
        /// while the XAML loads. DodajInfoDoKolejki keeps it within the configured buffer size.
        /// </summary>
        public ObservableCollection<ZdarzenieDziennika> ListaZdarzenDz {
            get => fListaZdarzenDz;
            set {
                fListaZdarzenDz = value;
                FirePropertyChanged("ListaZdarzenDz");
            }
        }

        public DiagnStatus CertKlientStatus {
            get => fCertKlientStatus;
            set {
                fCertKlientStatus = value;
                FirePropertyChanged("CertKlientStatus");
            }
        }

        public DiagnStatus PolaczenieZUslugaStatus {
            get => fPolaczenieZUslugaStatus;
            set
            {
                fPolaczenieZUslugaStatus = value;
                FirePropertyChanged("PolaczenieZUslugaStatus");
            }
        }

        public DiagnStatus PolaczenieZUslugaAktStatus {
            get => fPolaczenieZUslugaAktStatus;
            set
            {
                fPolaczenieZUslugaAktStatus = value;
                FirePropertyChanged("PolaczenieZUslugaAktStatus");
            }
        }

        public DiagnStatus PolaczenieZAgentemStatus {
            get => fPolaczenieZAgentemStatus;
            set
            {
                fPolaczenieZAgentemStatus = value;
                FirePropertyChanged("PolaczenieZAgentemStatus");
            }
        }

        public DiagnStatus PolaczenieZIrapStatus {
            get => fPolaczenieZIrapStatus;
            set
            {
                fPolaczenieZIrapStatus = value;
                FirePropertyChanged("PolaczenieZIrapStatus");
            }
        }

        public DiagnStatus CertyfikatyStatus {
            get => fCertyfikatyStatus;
            set {
                fCertyfikatyStatus = value;
                FirePropertyChanged("CertyfikatyStatus");
            }
        }

        public DiagnStatus PolaczenieZSerweremStatus {
            get => fPolaczenieZSerweremStatus;
            set
            {
                fPolaczenieZSerweremStatus = value;
                FirePropertyChanged("PolaczenieZSerweremStatus");
            }
        }

        public DiagnStatus ZgodnoscWersjiStatus {
            get => fZgodnoscWersji;
            set
            {
                fZgodnoscWersji = value;
                FirePropertyChanged("ZgodnoscWersjiStatus");
            }
        }

        public Visibility CzyPolaczenieSerwerZwalidowane {
            get => fCzyPolaczenieSerwerZwalidowane;
            set {
                fCzyPolaczenieSerwerZwalidowane = value;
                FirePropertyChanged("CzyPolaczenieSerwerZwalidowane");
            }
        }

        public Visibility CzyUstawieniaZSAZwalidowane {
            get => fCzyUstawieniaZSAZwalidowane;
            set {
                fCzyUstawieniaZSAZwalidowane = value;
                FirePropertyChanged("CzyUstawieniaZSAZwalidowane");
            }
        }

        public Visibility CzyPolaczenieKatalWymZwalidowane {
            get => fCzyPolaczenieKatalWymZwalidowane;
            set {
                fCzyPolaczenieKatalWymZwalidowane = value;
                FirePropertyChanged("CzyPolaczenieKatalWymZwalidowane");
            }
        }

        public Visibility CzyPolaczenieZBazaZwalidowane {
            get => fCzyPolaczenieZBazaZwalidowane;
            set {
                fCzyPolaczenieZBazaZwalidowane = value;
                FirePropertyChanged("CzyPolaczenieZBazaZwalidowane");
            }
        }

        public Visibility CzyDziennikZdarzenZwalidowany {
            get => fCzyDziennikZdarzenZwalidowany;
            set {
                fCzyDziennikZdarzenZwalidowany = value;
                FirePropertyChanged("CzyDziennikZdarzenZwalidowany");
            }
        }

        public Visibility CzyPanelAdminZwalidowany {
            get => fCzyPanelAdminZwalidowany;
            set {
                fCzyPanelAdminZwalidowany = value;
                FirePropertyChanged("CzyPanelAdminZwalidowany");
            }
        }

        public SerwerStatus CzyOstUdanePolSerwer {
            get => fCzyOstUdanePolSerwer;
            set {
                fCzyOstUdanePolSerwer = value;
                FirePropertyChanged("CzyOstUdanePolSerwer");
            }
        }

        /// <summary>
        /// Setting the agent status also resets the hint to the enum name.
        /// </summary>
        public AgentStatus CzyOstUdanePolAgent {
            get => fCzyOstUdanePolAgent;
            set {
                fCzyOstUdanePolAgent = value;
                FirePropertyChanged("CzyOstUdanePolAgent");
                // This overwrites any earlier hint, so a caller that wants its own hint must set
                // OstUdanePolAgentHint after the status, as fMonitorAgenta_OnAgentStatusChange
                // does.
                OstUdanePolAgentHint = CzyOstUdanePolAgent.ToString();
            }
        }

        public string OstUdanePolAgentHint {
            get => fOstUdanePolAgentHint;
            set
            {
                fOstUdanePolAgentHint = value;
                FirePropertyChanged("OstUdanePolAgentHint");
            }
        }

        /// <summary>
        /// Like the agent status, setting this also replaces the hint. IrapStatusDoGUI writes its
        /// own hint afterwards when the service supplies extra information.
        /// </summary>
        public IrapStatus CzyOstUdanePolIrap {
            get => fCzyOstUdanePolIrap;
            set
            {
                fCzyOstUdanePolIrap = value;
                FirePropertyChanged("CzyOstUdanePolIrap");
                OstUdanePolIrapHint = CzyOstUdanePolIrap.ToString();
            }
        }

        public string OstUdanePolIrapHint {
            get => fOstUdanePolIrapHint;
            set
            {
                fOstUdanePolIrapHint = value;
                FirePropertyChanged("OstUdanePolIrapHint");
            }
        }

        public string CzasOdpAgent {
            get => fCzasOdpAgent;
            set {
                fCzasOdpAgent = value;
                FirePropertyChanged("CzasOdpAgent");
            }
        }

        public String KomunikatAgent {
            get => fKomunikatAgent;
            set {
                fKomunikatAgent = value;
                FirePropertyChanged("KomunikatAgent");
            }
        }

        #endregion

        #region Konstruktory

        /// <summary>
        /// The order matters here. The log collection comes first, then InitializeComponent, then
        /// the tray menu and icon, then the configuration binding, and finally the schedule
        /// watcher. Any failure shows a message and is rethrown, so the window is never created
        /// half-initialised.
        /// </summary>
        public MainWindow()
        {
            // Created before InitializeComponent so the collection exists while the XAML is being
            // loaded.
            fListaZdarzenDz = new ObservableCollection<ZdarzenieDziennika>();

            InitializeComponent();

            try {
                // The environment label gets a fixed text. The title comes from the resource
                // format string filled with the application name.
                LabelNazwaSrodowiska.Content = "KS-LanlaVex";
                Title = string.Format(Teksty.PanelAdminTekst, Teksty.NazwaAplikacji);

                // Menu na ikonie zasobnika
                fMenuIkonaZasobnik = new ContextMenuStrip();
                // The tray menu items react to MouseDown, so their action runs on mouse press
                // rather than on a completed click.
                var menuPozycjaWyjdz = new ToolStripMenuItem();
                var menuPozycjaStart = new ToolStripMenuItem();
                var menuPozycjaStop = new ToolStripMenuItem();
                var menuPozycjaRestart = new ToolStripMenuItem();

                menuPozycjaWyjdz.Text = "Zamknij";
                menuPozycjaStart.Text = "Uruchom";
                menuPozycjaStop.Text = "Zatrzymaj";
                menuPozycjaRestart.Text = "Restart";

                menuPozycjaWyjdz.MouseDown += menuPozWyjdz_MouseDown;
                menuPozycjaStart.MouseDown += menuPozStart_MouseDown;
                menuPozycjaStop.MouseDown += menuPozStop_MouseDown;
                menuPozycjaRestart.MouseDown += menuPozRestart_MouseDown;

                // The menu order is Start, Stop, Restart, a separator, then Close.
                fMenuIkonaZasobnik.Items.Add(menuPozycjaStart);
                fMenuIkonaZasobnik.Items.Add(menuPozycjaStop);
                fMenuIkonaZasobnik.Items.Add(menuPozycjaRestart);
                fMenuIkonaZasobnik.Items.Add(new ToolStripSeparator());
                fMenuIkonaZasobnik.Items.Add(menuPozycjaWyjdz);

                // Ikona w zasobniku
                fIkonaZasobnik = new NotifyIcon();
                // fCzyOstStatusyPrawidlowe starts as true, so this call with false passes the
                // change check and loads the error icon. The tray therefore shows the error state
                // until the server, agent or updater handlers report otherwise.
                UstawIkonaZasobnik(false);
                // The tray icon is visible from the start, not only while the window is hidden.
                fIkonaZasobnik.Visible = true;
                fIkonaZasobnik.Text = string.Format(Teksty.NazwaUslugi, Teksty.NazwaAplikacji);
                fIkonaZasobnik.ContextMenuStrip = fMenuIkonaZasobnik;
                // A left click restores the window only if it is minimized. Show is needed because
                // Window_StateChanged may have hidden the window when it went to the tray.
                fIkonaZasobnik.MouseDown += (sender, e) =>
                                            {
                                                if ((e.Button == MouseButtons.Left)
                                                    && (WindowState == WindowState.Minimized)) {
                                                    Show();
                                                    WindowState = WindowState.Normal;
                                                }
                                            };

                // The manager is a shared instance. PrzypiszKonfigDoFormatki makes it read the
                // file and builds from it the separate copy the form edits.
                fManagerKonfig = ManagerKonfiguracji.DajInstancje();
                PrzypiszKonfigDoFormatki();


                // The watcher looks only at the schedule file name in the application's base
                // directory.
                watcher = new FileSystemWatcher();
                watcher.Path = AppDomain.CurrentDomain.BaseDirectory;
                watcher.Filter = "Harmonogram.config";

                watcher.Created += WatcherOnCreated;
                watcher.Deleted += WatcherOnDeleted;
                // Changed uses the Created handler, so an edited file is reloaded in the same way
                // as a new one.
                watcher.Changed += WatcherOnCreated;
                // FileSystemWatcher raises its events on thread-pool threads. Both handlers
                // therefore reach the list only through the dispatcher.
                watcher.EnableRaisingEvents = true;
            }
            catch (Exception ex) {
                
                // The message is shown first, and then the exception is rethrown so construction
                // of the window fails.
                MessageBox.Show(String.Format("Wystąpił błąd podczas inicjalizacji programu.\nSzczegóły: {0}", 
                                                                ex.Message), "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);

                throw;
            }
        }

        /// <summary>
        /// Runs on a watcher thread. It only empties the displayed hour list, synchronously on the
        /// UI thread, and does not touch the file.
        /// </summary>
        private void WatcherOnDeleted(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                HarmonogramGodziny.Items.Clear();
            });
        }

        /// <summary>
        /// WczytajHarmonogram switches to the UI thread on its own, so it can be called straight
        /// from the watcher thread.
        /// </summary>
        private void WatcherOnCreated(object sender, FileSystemEventArgs fileSystemEventArgs)
        {
            WczytajHarmonogram();
        }

        #endregion

        #region Funkcje

        /// <summary>
        /// Swaps the tray icon between the OK and error resources. It does nothing when no WPF
        /// Application exists or when the requested state matches the last one applied.
        /// </summary>
        private void UstawIkonaZasobnik(bool aCzyStatusyPrawidlowe)
        {
            // Repeated reports do not reload the icon. For example, three
            // SerwerStatusDoGUI(Dostepny) calls in a row load the OK icon only once.
            if (Application.Current != null && fCzyOstStatusyPrawidlowe != aCzyStatusyPrawidlowe)
            {
                string nazwaZasobu = "";
                if (aCzyStatusyPrawidlowe)
                {
                    nazwaZasobu = "pack://application:,,,/PanelAdmin;component/Ikony/ZasobnikOK.ico";
                }
                else
                {
                    nazwaZasobu = "pack://application:,,,/PanelAdmin;component/Ikony/ZasobnikBlad.ico";
                }

                // The icon is built from the resource stream, and the stream is closed as soon as
                // the Icon has been constructed.
                using (var informationStream = Application.GetResourceStream(new Uri(nazwaZasobu)).Stream)
                {
                    fIkonaZasobnik.Icon = new Icon(informationStream);
                }
                // The state is recorded only after the icon has loaded, so if loading throws, the
                // next call with the same value tries again.
                fCzyOstStatusyPrawidlowe = aCzyStatusyPrawidlowe;
            }
        }

        /// <summary>
        /// Obsluga zdarzenia zaladowania zawartosci okna
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Without the Administrator role, the window starts the same executable again with the
            // "runas" verb, which brings up the elevation prompt, and then closes itself. A
            // declined prompt raises Win32Exception and shows a message. When elevated, the method
            // starts the service monitors and the diagnostics object, routes the client log to the
            // GUI, and sets the initial icons. It subscribes to the log-level combo only after
            // that, so selection changes made earlier by configuration binding do not trigger that
            // handler's save.
            var uprawnienia = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            if (!uprawnienia.IsInRole(WindowsBuiltInRole.Administrator))
            {
                var startInfo = new ProcessStartInfo();
                startInfo.Verb = "runas";
                startInfo.FileName = System.Windows.Forms.Application.ExecutablePath;
                try {
                    Process.Start(startInfo);
                }
                catch (System.ComponentModel.Win32Exception)
                {
                    MessageBox.Show("Aplikacja wymaga pełnych praw dostępu", "Informacja", MessageBoxButton.OK, MessageBoxImage.Information);
                }
                // Closing at this point runs Window_Closing while fDiagnostyka is still null, so
                // no dialogs appear and no monitors are stopped.
                Application.Current.MainWindow.Close();
                return;
            }

            // Monitoruj usluge
            fUslugaStatusMonitor = MonitorUslugi.DajMonitorUslugi();
            // The monitor is a shared instance. Its current Status is read directly elsewhere
            // (StartUsluga, the close logic and the test links), and its change event drives
            // fMonitorUslugi_OnUslugaStatus.
            fUslugaStatusMonitor.WlaczMonitorUslugi();
            fUslugaStatusMonitor.OnUslugaStatusChange += fMonitorUslugi_OnUslugaStatus;

            // Monitoruj usluge aktualizatora
            fUslugaAktStatusMonitor = MonitorUslugiAkt.DajMonitorUslugi();
            fUslugaAktStatusMonitor.WlaczMonitorUslugi();
            fUslugaAktStatusMonitor.OnUslugaStatusChange += fMonitorUslugiAkt_OnUslugaAktStatus;

            // Monitoruj agenta
            fDiagnostyka = new Diagnostyka();
            // Passing this window as the IPC instance context means service callbacks made for the
            // diagnostics land in the WCFIPCCallback methods of this class. All handlers are
            // attached before WlaczMonitorAgenta starts the monitoring.
            fDiagnostyka.InstanceContextObiektIPC = this;
            fDiagnostyka.OnAgentStatusChange += fMonitorAgenta_OnAgentStatusChange;
            fDiagnostyka.OnLogDiagnostykaChange += fDiagnostyka_OnLogDiagnostykaChange;
            fDiagnostyka.OnLogDiagnostykaStatusChange += fDiagnostyka_OnLogDiagnostykaStatusChange;
            fDiagnostyka.WlaczMonitorAgenta();

            // Inicjalizuj dziennik zdarzen i wlacz do niego tylko komunikaty Klient IPC <-> GUI
            // Wszystkie pozostale komponenty aplikacji moga raportowac do tego dziennika, ale komunikaty
            // beda wysylane tylko do GUI
            fDziennikKlienta = ManagerDziennikow.DajDziennikKlienta();
            // With the Windows log, text file and XML writers turned off, the GUI writer is the
            // only one still writing. Its event feeds DodajInfo, which adds the entry to the
            // visible list.
            fDziennikKlienta.ZapisywaczDziennikWin.Wylacz();
            fDziennikKlienta.ZapisywaczTekstowy.Wylacz();
            fDziennikKlienta.ZapisywaczXML.Wylacz();
            fDziennikKlienta.ZapisywaczKlientKomGUI.Wlacz();
            fDziennikKlienta.ZapisywaczKlientKomGUI.OnWyslijInfoDoGUI += ZapisywaczKlientKomGUI_OnWyslijInfoDoGUI;

            // Zainicjuj ikony
            UstawIkonaUslugaStatus(fUslugaStatusMonitor.Status);
            // Both images are set from the monitors' current status, so they are correct before
            // the first change event arrives.
            UstawIkonaUslugaAktStatus(fUslugaAktStatusMonitor.Status);
            // The report-save link stays disabled until a diagnostics status event enables it.
            HyperlinkZapiszDiagnRaport.IsEnabled = false;

            // Sprawdz zmiane poziomu logowania
            ComboBoxPoziomLogPanel.SelectionChanged += ComboBoxPoziomLogPanel_SelectionChanged;

            WczytajHarmonogram();
        }

        /// <summary>
        /// Rebuilds the hour list from the schedule file. The whole body runs synchronously on the
        /// UI thread, because the method is called both from watcher threads and from UI handlers.
        /// The list is cleared first, so a missing file leaves it empty. Malformed XML or an
        /// unreadable file ends the load silently, and any hours already added stay in the list.
        /// </summary>
        private void WczytajHarmonogram()
        {
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        HarmonogramGodziny.Items.Clear();

                        var plikHarmonogram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Harmonogram.config");
                        if (!File.Exists(plikHarmonogram))
                        {
                            return;
                        }

                        // The text is read in full before parsing, so the file is not held open
                        // while the XML is processed.
                        using (XmlReader reader = XmlReader.Create(new StringReader(File.ReadAllText(plikHarmonogram))))
                        {
                            while (reader.Read())
                            {
                                // Every element named godzina is accepted, whatever its depth,
                                // which matches the structure ZapiszHarmonogram writes.
                                if (reader.NodeType == XmlNodeType.Element && reader.Name == "godzina")
                                {
                                    var wartosc = reader.ReadString();
                                    try
                                    {
                                        // The hour is split on colons into one to three numeric
                                        // parts. For example, "7:5" becomes TimeSpan(7, 5, 0) and
                                        // is listed as "07:05:00". A value with four parts, such
                                        // as "1:2:3:4", is skipped.
                                        var wart = wartosc.Split(new[] { ':' });
                                        if (wart.Length == 0 || wart.Length > 3)
                                        {
                                            //Niepoprawna godzina;
                                            continue;
                                        }

                                        if (wart.Length == 1)
                                        {
                                            // Convert.ToInt32 throws on text that is not numeric,
                                            // and the catch below skips just that entry. An hour
                                            // of 25 becomes TimeSpan(25, 0, 0), whose hh part is
                                            // 01, so it is listed as "01:00:00".
                                            int h = Convert.ToInt32(wart[0]);
                                            HarmonogramGodziny.Items.Add(new TimeSpan(h, 0, 0).ToString(@"hh\:mm\:ss"));
                                        }

                                        if (wart.Length == 2)
                                        {
                                            int h = Convert.ToInt32(wart[0]);
                                            int m = Convert.ToInt32(wart[1]);
                                            HarmonogramGodziny.Items.Add(new TimeSpan(h, m, 0).ToString(@"hh\:mm\:ss"));
                                        }

                                        if (wart.Length == 3)
                                        {
                                            int h = Convert.ToInt32(wart[0]);
                                            int m = Convert.ToInt32(wart[1]);
                                            int s = Convert.ToInt32(wart[2]);
                                            HarmonogramGodziny.Items.Add(new TimeSpan(h, m, s).ToString(@"hh\:mm\:ss"));
                                        }
                                    }
                                    catch (Exception)
                                    {
                                        //Niepoprawna godzina
                                    }
                                }
                            }
                        }

                    }
                    catch (Exception)
                    {
                        //ignoruj
                    }
                });
            }
        }

        /// <summary>
        /// Callback zdarzenia complete dla obiektu dziennika zdarzen
        /// </summary>
        /// <param name="args">Obiekt zdarzenia dziennika zdarzen</param>
        private void ZapisywaczKlientKomGUI_OnWyslijInfoDoGUI(ZdarzenieDziennika args)
        {
            // Log events may come from any thread. DodajInfo takes care of switching to the UI
            // thread.
            DodajInfo(args);
        }

        /// <summary>
        /// Asks what to do with pending configuration edits before the user leaves the
        /// configuration section. No dialog appears unless the save or cancel link is enabled. The
        /// dialog's save button mirrors the save link, so it is usable only when validation passes.
        /// Choosing Zapisz saves, NieZapisuj reloads the configuration from the file, and
        /// WrocDoKonfig tells the caller to stay.
        /// </summary>
        private WynikZapis WyswietlOknoZapisKonfig()
        {
            if (HyperlinkZapiszZmiany.IsEnabled || HyperlinkAnulujZmiany.IsEnabled)
            {
                var okno = new WindowZapis
                {
                    Owner = Application.Current.MainWindow,
                    WlaczPrzyciskZapisz =  HyperlinkZapiszZmiany.IsEnabled
                };

                okno.ShowDialog();

                switch (okno.Wynik)
                {
                    case WynikZapis.Zapisz:
                        ZapiszKonfiguracje();
                        return WynikZapis.Zapisz;
                    case WynikZapis.NieZapisuj:
                        PrzywrocKonfiguracje();
                        return WynikZapis.NieZapisuj;
                    case WynikZapis.WrocDoKonfig:
                        return WynikZapis.WrocDoKonfig;
                }
            }
            // This is reached when there was nothing pending or when the dialog returned a result
            // not handled above. In that case nothing is saved or restored.
            return WynikZapis.NieZapisuj;
        }

        /// <summary>
        /// Callback zdarzenia zamykania okna
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Before Window_Loaded has set up the monitors there is nothing to settle or stop.
            if (fDiagnostyka == null)
            {
                // Only after a successful load do the monitors and the diagnostics exist and need
                // handling.
                return;
            }
            // When the user chooses to return to the configuration, the close is cancelled in the
            // else branch below.
            if (!(WyswietlOknoZapisKonfig().Equals(WynikZapis.WrocDoKonfig))) {
                var okno = new WindowWyjscie();
                okno.Owner = Application.Current.MainWindow;

                // A close started from the tray menu hides the option of minimizing again.
                if (fWyjdzBezMinimalizacji == true) {
                    okno.PokazPrzyciskMinimalizuj = false;
                }
                else {
                    okno.PokazPrzyciskMinimalizuj = true;
                }

                okno.ShowDialog();

                switch (okno.Wynik)
                {
                    // Stops agent monitoring first. The IPC client is unregistered only while the
                    // service runs, because fMonitorUslugi_OnUslugaStatus registers it only when
                    // the service reaches that state. The close then goes ahead.
                    case WynikWyjscie.Zamknij:
                        //Wylacz monitorowanie i wyrejestruj klienta
                        fDiagnostyka.WylaczMonitorAgenta();

                        if (fUslugaStatusMonitor.Status == UslugaStatus.Uruchomiona)
                        {
                            WyrejestrujKlientaIPC();
                        }
                        fUslugaStatusMonitor.WylaczMonitorUslugi();
                        fUslugaAktStatusMonitor.WylaczMonitorUslugi();
                        break;

                    // Setting the state to Minimized triggers Window_StateChanged, which may hide
                    // the window to the tray. Cancelling the close keeps the application running.
                    case WynikWyjscie.Mimimalizuj:
                        // Zmiana na minimalizuj do zasobnika
                        Application.Current.MainWindow.WindowState = WindowState.Minimized;
                        e.Cancel = true;
                        break;

                    // Clearing the tray flag means a later close from the title bar offers the
                    // minimize button again.
                    case WynikWyjscie.AnulujWyjscie:
                        // Anulowanie wyjscia
                        fWyjdzBezMinimalizacji = false;
                        e.Cancel = true;
                        break;
                }

                okno = null;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Callback zdarzenia zmiany stanu okna
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void Window_StateChanged(object sender, EventArgs e)
        {
            // Wlaczanie i wylaczanie ikony na zasobniku
            if (WindowState == WindowState.Minimized)
            {
                // MinimalizujDoZasob is a string. Text that does not parse as a bool counts as
                // false, and the window then stays minimized on the taskbar.
                var min = false;
                // Sprawdzenie czy jako zachowanie przy minimalizacji mamy ustawiony zasobnik, czy taskbar
                Boolean.TryParse(fManagerKonfig.KonfigPanel.MinimalizujDoZasob, out min);

                if (min)
                {
                    // Hiding removes the window from the taskbar, and a left click on the tray
                    // icon brings it back.
                    Hide();
                    fIkonaZasobnik.Visible = true;
                }
            }
        }

        /// <summary>
        /// Callback zdarzenia zamkniecia okna
        /// </summary>
        /// <param name="sender"> Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void Window_Closed(object sender, EventArgs e)
        {
            // Hides the tray icon as the window closes, so no icon is left behind in the
            // notification area.
            fIkonaZasobnik.Visible = false;
        }

        /// <summary>
        /// Callback zdarzenia zmiany stanu uslugi
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="args">Obiekt zawierajacy parametry zdarzenia</param>
        private void fMonitorUslugi_OnUslugaStatus(object sender, MonitorUslugaArgs args)
        {
            // When the service starts, a fresh IPC client is registered with this window as its
            // callback target. The environment version is then fetched on a delegate thread, and
            // CallbackDajWersjeSrodowiska shows it. The tray turns OK only if the server and agent
            // statuses were already good.
            if (args.Status == UslugaStatus.Uruchomiona)
            {
                RejestrujKlientaIPC();
                var wersja = new DiagnAsync(fDiagnostyka.DajWersjeSrodowiska);
                wersja.BeginInvoke(CallbackDajWersjeSrodowiska, wersja);

                if (CzyOstUdanePolSerwer == SerwerStatus.Dostepny && CzyOstUdanePolAgent == AgentStatus.Poprawne) {
                    UstawIkonaZasobnik(true);
                }
            }

            // A stopped service resets the server status to Wyłączony and the agent and iRap
            // statuses to unknown. Their setters also reset the hints, and the tray shows the
            // error icon.
            if (args.Status == UslugaStatus.Zatrzymana)
            {
                CzyOstUdanePolSerwer = SerwerStatus.Wyłączony;
                CzyOstUdanePolAgent = AgentStatus.Nieznane;
                CzyOstUdanePolIrap = IrapStatus.Nieznane;
                UstawIkonaZasobnik(false);
            }

            // The service image is updated for every reported status, including any not handled
            // above.
            UstawIkonaUslugaStatus(args.Status);
        }

        /// <summary>
        /// The updater service's running and stopped states also drive the tray icon. Running sets
        /// OK and Stopped sets error, without checking the server or agent status.
        /// </summary>
        private void fMonitorUslugiAkt_OnUslugaAktStatus(object sender, MonitorUslugaAktArgs args)
        {
            if (args.Status == UslugaStatus.Uruchomiona)
            {
                UstawIkonaZasobnik(true);
            }

            if (args.Status == UslugaStatus.Zatrzymana)
            {
                UstawIkonaZasobnik(false);
            }

            UstawIkonaUslugaAktStatus(args.Status);
        }

        /// <summary>
        /// Ustawienie ikony statusu uslugi
        /// </summary>
        /// <param name="aStatus">Status uslugi do ktoregp nalezy dopasowac ikone</param>
        private void UstawIkonaUslugaStatus(UslugaStatus aStatus)
        {
            // Monitor events may arrive on another thread. CheckAccess decides whether to set the
            // values directly or through a synchronous Invoke on the image's dispatcher. The
            // DataContext receives the status, and the tooltip shows its enum name.
            if(ImageUslugaStatus.Dispatcher.CheckAccess()) {
                ImageUslugaStatus.DataContext = aStatus;
                ImageUslugaStatus.ToolTip = aStatus.ToString();
            }
            else{
                ImageUslugaStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate{
                    ImageUslugaStatus.DataContext = aStatus;
                    ImageUslugaStatus.ToolTip = aStatus.ToString();                    
                }));
            }
        }

        /// <summary>
        /// Ustawienie ikony statusu uslugi aktualizatora
        /// </summary>
        /// <param name="aStatus">Status uslugi aktualizatora do ktoregp nalezy dopasowac ikone</param>
        private void UstawIkonaUslugaAktStatus(UslugaStatus aStatus)
        {
            // This is the same thread handling as UstawIkonaUslugaStatus, applied to the updater
            // service image.
            if (ImageUslugaAktStatus.Dispatcher.CheckAccess()) {
                ImageUslugaAktStatus.DataContext = aStatus;
                ImageUslugaAktStatus.ToolTip = aStatus.ToString();
            }
            else{
                ImageUslugaAktStatus.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate {
                    ImageUslugaAktStatus.DataContext = aStatus;
                    ImageUslugaAktStatus.ToolTip = aStatus.ToString();
                }));
            }
        }

        /// <summary>
        /// The new client replaces fKlientIPC. Service callbacks reach this window's WCFIPCCallback
        /// methods through the InstanceContext.
        /// </summary>
        private void RejestrujKlientaIPC()
        {
            // Rejestruj klienta
            fKlientIPC = new WCFIPCClient(new InstanceContext(this));
            fKlientIPC.Rejestruj();
        }

        /// <summary>
        /// Tries a normal unregister and close first. Any exception, such as a faulted channel
        /// after the service has gone, falls back to Abort so the channel is released without a
        /// further error.
        /// </summary>
        private void WyrejestrujKlientaIPC()
        {
            // Wyrejestruj klienta
            try {
                fKlientIPC.Wyrejestruj();
                fKlientIPC.Close();
            }
            catch (Exception)
            {
                fKlientIPC.Abort();
            }
        }

        /// <summary>
        /// Callback zdarzenia kliknięcia na hiperlinka Wyczysc okno
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void HyperlinkWyczyscOkno_Click(object sender, RoutedEventArgs e)
        {
            // Clears only the on-screen log list. The writers and the buffer limit are unchanged.
            ListaZdarzenDz.Clear();
        }

        /// <summary>
        /// Callback zdarzenia przyjecia zdarzenia do dziennika
        /// </summary>
        /// <param name="aInfo"> Zdarzenie przyjete przez dziennik</param>
        public void InfoDziennikaDoGUI(ZdarzenieDziennika aInfo)
        {
            // Log events pushed by the service over IPC go into the same list as the local ones.
            DodajInfo(aInfo);
        }

        /// <summary>
        /// Dodaje zdarzenie do interfejsu uzytkownika
        /// </summary>
        /// <param name="aZdarzenie">Obiekt zdarzenia</param>
        private void DodajInfo(ZdarzenieDziennika aZdarzenie)
        {
            // Invoke is synchronous, so a background caller waits until the entry is in the list.
            if (Dispatcher.CheckAccess())
            {
                DodajInfoDoKolejki(aZdarzenie);
            }
            else
            {
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate{
                    DodajInfoDoKolejki(aZdarzenie);
                }));
            }
        }

        /// <summary>
        /// Dodaje informacje o zdarzeniu do kolejki
        /// </summary>
        /// <param name="aInfo">Obiekt zdarzenia</param>
        private void DodajInfoDoKolejki(ZdarzenieDziennika aInfo)
        {
            // The list size limit comes from the panel configuration string, and text that does
            // not parse gives 10. With a limit of 10 and 10 entries, the oldest entry is removed
            // before the new one is added, so the count stays at 10. When the list holds more than
            // the limit, for example after the limit was lowered, UsunNieaktywneWiersze trims
            // entries from the front.
            int rozmiarBuforaInt;
            if (!Int32.TryParse(fManagerKonfig.KonfigPanel.RozmiarBuforaOkna, out rozmiarBuforaInt)) {
                rozmiarBuforaInt = 10; // Ustawienie domyslnego rozmairu
            }

            int iloscZdarzen = ListaZdarzenDz.Count;
            if (iloscZdarzen == rozmiarBuforaInt)
            {
                ListaZdarzenDz.RemoveAt(0);
            }
            else if (iloscZdarzen > rozmiarBuforaInt)
            {
                int ileDouniecia = iloscZdarzen - rozmiarBuforaInt;
                UsunNieaktywneWiersze(ileDouniecia + 1);
            }
            ListaZdarzenDz.Add(aInfo);
            // Scrolling after every insert keeps the newest entry visible.
            UstawScrollBar();
        }

        /// <summary>
        /// Removes rows from the front of the list, where the oldest entries are.
        /// </summary>
        private void UsunNieaktywneWiersze(int aIleUsunac)
        {
            for (int i = 0; i <= aIleUsunac; i++)
            {
                ListaZdarzenDz.RemoveAt(0);
            }
        }

        /// <summary>
        /// Ustawia scrollbar na najnowszej pozycji z listboxa
        /// </summary>
        private void UstawScrollBar()
        {
            // The list cannot be empty here, because DodajInfoDoKolejki calls this right after
            // adding an entry, so the last index is valid.
            ListBoxInfo.ScrollIntoView(ListBoxInfo.Items.GetItemAt(ListBoxInfo.Items.Count - 1));
        }

        /// <summary>
        /// Callback zdarzenia kliknięcia pozycji menu Restart
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void menuPozRestart_MouseDown(object sender, MouseEventArgs e)
        {
            // The tray menu handlers only forward to the same methods the window's links use.
            RestartUsluga();
        }

        /// <summary>
        /// Callback zdarzenia kliknięcia pozycji menu Stop
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void menuPozStop_MouseDown(object sender, MouseEventArgs e)
        {
            ZatrzymajUsluga();
        }

        /// <summary>
        /// Callback zdarzenia kliknięcia pozycji menu Start
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void menuPozStart_MouseDown(object sender, MouseEventArgs e)
        {
            StartUsluga();
        }

        /// <summary>
        /// Callback zdarzenia kliknięcia pozycji menu Zamknij
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void menuPozWyjdz_MouseDown(object sender, MouseEventArgs e)
        {
            // The flag is set before Close, so Window_Closing hides the minimize option in the
            // exit dialog.
            fWyjdzBezMinimalizacji = true;
            Close();
        }

        /// <summary>
        /// Each of the window's service links forwards to the matching start, stop or restart
        /// method below.
        /// </summary>
        private void HyperlinkUruchom_Click(object sender, RoutedEventArgs e)
        {
            StartUsluga();
        }

        private void HyperlinkZatrzymaj_Click(object sender, RoutedEventArgs e)
        {
            ZatrzymajUsluga();
        }

        private void HyperlinkRestart_Click(object sender, RoutedEventArgs e)
        {
            RestartUsluga();
        }

        /// <summary>
        /// The updater links forward to the matching *Akt methods, which act on the updater service
        /// instead of the client service.
        /// </summary>
        private void HyperlinkUruchomAutoAkt_Click(object sender, RoutedEventArgs e)
        {
            StartUslugaAkt();
        }

        private void HyperlinkZatrzymajAutoAkt_Click(object sender, RoutedEventArgs e)
        {
            ZatrzymajUslugaAkt();
        }

        private void HyperlinkRestartAutoAkt_Click(object sender, RoutedEventArgs e)
        {
            RestartUslugaAkt();
        }

        /// <summary>
        /// A short-lived client is created with this window as callback context and disposed
        /// straight after the request. When the service is not running, only a log message is
        /// written.
        /// </summary>
        private void HyperlinkSprawdzTerazSerwer_Click(object sender, RoutedEventArgs e)
        {
            if (fUslugaStatusMonitor.Status == UslugaStatus.Uruchomiona)
            {
                using (var klient = new WCFIPCClient(new InstanceContext(this)))
                {
                    klient.SprawdzTerazSerwer();
                }
            }
            else
            {
                fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Najpierw uruchom usługę");
            }
        }

        private void HyperlinkWersjePlikow_Click(object sender, RoutedEventArgs e)
        {
            // The file versions are checked synchronously on the UI thread. Called from there,
            // WersjaSrodowiskaKlienckiegoDoGUI runs its Invoke directly and opens the version
            // window.
            WersjaPlikowSrodowiska wersja =  fDiagnostyka.SprawdzWersjePlikowSrodowiska();
            WersjaSrodowiskaKlienckiegoDoGUI(wersja);
        }

        /// <summary>
        /// Uruchamia usluge
        /// </summary>
        private void StartUsluga()
        {
            // The guard relies on the monitor's last known status. The server status is then set
            // to Sprawdzanie, and the start itself runs in a BackgroundWorker so the wait of up to
            // 10 seconds does not freeze the window. IPC registration is not done here: it follows
            // from the monitor's Uruchomiona event.
            if (fUslugaStatusMonitor.Status == UslugaStatus.Uruchomiona) {
                fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Usługa już została uruchomiona");
                return;
            }

            CzyOstUdanePolSerwer = SerwerStatus.Sprawdzanie;
            fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Trwa uruchamianie usługi");
            var bgWorker = new BackgroundWorker();
            bgWorker.WorkerSupportsCancellation = true;

            bgWorker.DoWork += (senderDelegate, ex) => {
                using (var uslugaKlient = new ServiceController("KS-LanlaVex klient")) {
                    try
                    {
                        // The timeout is 10000 ms, or 10 seconds. If the service is not running by
                        // then, WaitForStatus throws a timeout exception, which the catch below
                        // logs.
                        var Timeout = TimeSpan.FromMilliseconds(10000); // Sekundy
                        uslugaKlient.Start();
                        uslugaKlient.WaitForStatus(ServiceControllerStatus.Running, Timeout);

                        // The version fetch starts from the worker thread. Its callback switches
                        // to the UI thread itself.
                        var wersja = new DiagnAsync(fDiagnostyka.DajWersjeSrodowiska);
                        wersja.BeginInvoke(CallbackDajWersjeSrodowiska, wersja);

                        return;
                    }
                    catch (Exception exx) {
                        fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                    "Problem z uruchomienie usługi: " + exx.ToString());
                        // Setting Cancel makes RunWorkerCompleted report Cancelled, which
                        // suppresses the success message.
                        ex.Cancel = true;
                    }
                }
            };

            // RunWorkerCompleted runs on the UI thread, because RunWorkerAsync was called from it.
            bgWorker.RunWorkerCompleted += (senderDelegate, ex) => {
                if (ex.Cancelled == false) {
                    fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                "Usługa uruchomiona prawidłowo");
                }
            };

            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Zatrzymuje usluge
        /// </summary>
        private void ZatrzymajUsluga()
        {
            // Checks the monitor status first. Inside the worker, the service is asked again for
            // its real status, so the stop runs only if it is Running at that moment.
            if (fUslugaStatusMonitor.Status == UslugaStatus.Zatrzymana) {
                fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Usługa już została zatrzymana");
                return;
            }

            fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Trwa zatrzymywanie usługi");
            var bgWorker = new BackgroundWorker();

            bgWorker.DoWork += (senderDelegate, ex) => {
                using (var uslugaKlient = new ServiceController("KS-LanlaVex klient")) {
                    try
                    {
                        //Jezeli usluga jest rzeczywiscie wlaczona
                        if((uslugaKlient.Status == ServiceControllerStatus.Running)){
                            var Timeout = TimeSpan.FromMilliseconds(10000); // Sekundy
                            // The IPC registration is removed before the stop, while the service
                            // can still answer the unregister call.
                            WyrejestrujKlientaIPC();
                            uslugaKlient.Stop();
                            uslugaKlient.WaitForStatus(ServiceControllerStatus.Stopped, Timeout);
                            fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                        "Usługa zatrzymana prawidłowo");
                        }
                    }
                    catch (Exception exx) {
                        fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                    "Problem z zatrzymaniem usługi: " + exx.ToString());
                    }
                }
            };

            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Restartuje usluge
        /// </summary>
        private void RestartUsluga()
        {
            // No status guard is applied here. The worker stops the service if it is running and
            // then starts it if it is stopped. Success and failure are both logged from the worker
            // thread.
            fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Trwa restartowanie usługi");
            var bgWorker = new BackgroundWorker();

            bgWorker.DoWork += (senderDelegate, ex) => {
                using (var uslugaKlient = new ServiceController("KS-LanlaVex klient")) {
                    try
                    {
                        int start = Environment.TickCount;
                        var Timeout = TimeSpan.FromMilliseconds(10000);      // Sekundy

                        if (uslugaKlient.Status == ServiceControllerStatus.Running) {
                            WyrejestrujKlientaIPC();
                            uslugaKlient.Stop();
                            uslugaKlient.WaitForStatus(ServiceControllerStatus.Stopped, Timeout);
                            // After the service stops, the worker pauses for one polling interval
                            // of the client service monitor before starting the service again.
                            Thread.Sleep(fUslugaStatusMonitor.InterwalOdpytywania);
                        }

                        int stop = Environment.TickCount;
                        // The start gets whatever remains of the 10-second budget. For example, if
                        // the stop and the pause took 3000 ms, the start may wait up to 7000 ms.
                        Timeout = TimeSpan.FromMilliseconds(10000-(stop - start));   // Sekundy

                        if (uslugaKlient.Status == ServiceControllerStatus.Stopped) {
                            uslugaKlient.Start();
                            uslugaKlient.WaitForStatus(ServiceControllerStatus.Running, Timeout);
                        }
                        fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                    "Usługa zrestartowana prawidłowo");
                    }
                    catch (Exception exx) {
                        fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                    "Problem z restartem usługi: " + exx.ToString());
                    }
                }
            };

            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Uruchamia usluge automatycznej aktualizacji
        /// </summary>
        private void StartUslugaAkt()
        {
            // Starts the updater service the same way StartUsluga starts the client service,
            // including the cancellation that hides the success message on failure. No IPC
            // registration is involved.
            if (fUslugaAktStatusMonitor.Status == UslugaStatus.Uruchomiona) {
                fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Usługa automatycznej aktualizacji już została uruchomiona");
                return;
            }

            fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Trwa uruchamianie usługi automatycznej aktualizacji");
            var bgWorker = new BackgroundWorker();
            bgWorker.WorkerSupportsCancellation = true;

            bgWorker.DoWork += (senderDelegate, ex) => {
                using (var uslugaAktualizacji = new ServiceController("Aktualizator")) {
                    try
                    {
                        var Timeout = TimeSpan.FromMilliseconds(10000); // Sekundy
                        uslugaAktualizacji.Start();
                        uslugaAktualizacji.WaitForStatus(ServiceControllerStatus.Running, Timeout);

                        var wersja = new DiagnAsync(fDiagnostyka.DajWersjeSrodowiska);
                        wersja.BeginInvoke(CallbackDajWersjeSrodowiska, wersja);

                        return;
                    }
                    catch (Exception exx) {
                        fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                    "Problem z uruchomienie usługi automatycznej aktualizacji: " + exx.ToString());
                        ex.Cancel = true;
                    }
                }
            };

            bgWorker.RunWorkerCompleted += (senderDelegate, ex) => {
                if (ex.Cancelled == false) {
                    fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                "Usługa automatycznej aktualizacji uruchomiona prawidłowo");
                }
            };

            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Zatrzymuje usluge automatycznej aktualizacji
        /// </summary>
        private void ZatrzymajUslugaAkt()
        {
            // Mirrors ZatrzymajUsluga for the updater service, without the IPC unregister step.
            if (fUslugaAktStatusMonitor.Status == UslugaStatus.Zatrzymana) {
                fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Usługa automatycznej aktualizacji już została zatrzymana");
                return;
            }

            fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Trwa zatrzymywanie usługi automatycznej aktualizacji");
            var bgWorker = new BackgroundWorker();

            bgWorker.DoWork += (senderDelegate, ex) => {
                using (var uslugaAktualizacji = new ServiceController("Aktualizator")) {
                    try
                    {
                        //Jezeli usluga jest rzeczywiscie wlaczona
                        if ((uslugaAktualizacji.Status == ServiceControllerStatus.Running))
                        {
                            var Timeout = TimeSpan.FromMilliseconds(10000); // Sekundy
                            uslugaAktualizacji.Stop();
                            uslugaAktualizacji.WaitForStatus(ServiceControllerStatus.Stopped, Timeout);
                            fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                        "Usługa automatycznej aktualizacji zatrzymana prawidłowo");
                        }
                    }
                    catch (Exception exx) {
                        fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                    "Problem z zatrzymaniem usługi automatycznej aktualizacji: " + exx.ToString());
                    }
                }
            };

            bgWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Restartuje usluge automatycznej aktualizacji
        /// </summary>
        private void RestartUslugaAkt()
        {
            // Mirrors RestartUsluga for the updater service. The pause after stopping uses the
            // client service monitor's polling interval, and the start again gets the remainder of
            // the 10-second budget.
            fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0, "Trwa restartowanie usługi automatycznej aktualizacji");
            var bgWorker = new BackgroundWorker();

            bgWorker.DoWork += (senderDelegate, ex) => {
                using (var uslugaAktualizacji = new ServiceController("Aktualizator")) {
                    try
                    {
                        int start = Environment.TickCount;
                        var Timeout = TimeSpan.FromMilliseconds(10000);      // Sekundy

                        if (uslugaAktualizacji.Status == ServiceControllerStatus.Running) {
                            uslugaAktualizacji.Stop();
                            uslugaAktualizacji.WaitForStatus(ServiceControllerStatus.Stopped, Timeout);
                            Thread.Sleep(fUslugaStatusMonitor.InterwalOdpytywania);
                        }

                        int stop = Environment.TickCount;
                        Timeout = TimeSpan.FromMilliseconds(10000 - (stop - start));   // Sekundy

                        if (uslugaAktualizacji.Status == ServiceControllerStatus.Stopped) {
                            uslugaAktualizacji.Start();
                            uslugaAktualizacji.WaitForStatus(ServiceControllerStatus.Running, Timeout);
                        }
                        fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                    "Usługa automatycznej aktualizacji zrestartowana prawidłowo");
                    }
                    catch (Exception exx) {
                        fDziennikKlienta.Dodaj(TypZdarzeniaLog.Informacja, 0,
                                                    "Problem z restartem usługi automatycznej aktualizacji: " + exx.ToString());
                    }
                }
            };

            bgWorker.RunWorkerAsync();
        }

        #endregion

        #region Konfiguracja

        #region Zdarzenia

        /// <summary>
        /// Leaving the configuration section first settles any pending edits. If the user chooses
        /// to return, this expander is collapsed again and the configuration expander is reopened
        /// with focus. Otherwise the other expanders collapse and the tab with the matching name is
        /// selected.
        /// </summary>
        private void ExpanderMonitorowanie_Expanded(object sender, RoutedEventArgs e)
        {
            if (!(WyswietlOknoZapisKonfig().Equals(WynikZapis.WrocDoKonfig)))
            {
                Rozwin(sender as Expander);
                TabControlPanel.SelectedValue = "Monitorowanie";
            }
            else
            {
                (sender as Expander).IsExpanded = false;
                // Wracamy do konfiguracji
                ExpanderKonfiguracja.IsExpanded = true;
                ExpanderKonfiguracja.Focus();
            }
        }

        /// <summary>
        /// This follows the same pattern as ExpanderMonitorowanie_Expanded, for the tools tab.
        /// </summary>
        private void ExpanderNarzedzia_Expanded(object sender, RoutedEventArgs e)
        {
            if (!(WyswietlOknoZapisKonfig().Equals(WynikZapis.WrocDoKonfig)))
            {
                Rozwin(sender as Expander);
                TabControlPanel.SelectedValue = "Narzedzia";
            }
            else
            {
                (sender as Expander).IsExpanded = false;
                // Wracamy do konfiguracji
                ExpanderKonfiguracja.IsExpanded = true;
                ExpanderKonfiguracja.Focus();
            }
        }

        /// <summary>
        /// Opening the configuration section itself needs no save prompt.
        /// </summary>
        private void ExpanderKonfiguracja_Expanded(object sender, RoutedEventArgs e)
        {
            Rozwin(sender as Expander);
            TabControlPanel.SelectedValue = "Konfiguracja";
        }

        /// <summary>
        /// This follows the same pattern as ExpanderMonitorowanie_Expanded, for the diagnostics
        /// tab.
        /// </summary>
        private void ExpanderDiagnostyka_Expanded(object sender, RoutedEventArgs e)
        {
            if (!(WyswietlOknoZapisKonfig().Equals(WynikZapis.WrocDoKonfig)))
            {
                Rozwin(sender as Expander);
                TabControlPanel.SelectedValue = "Diagnostyka";
            }
            else
            {
                (sender as Expander).IsExpanded = false;
                // Wracamy do konfiguracji
                ExpanderKonfiguracja.IsExpanded = true;
                ExpanderKonfiguracja.Focus();
            }
        }

        /// <summary>
        /// This follows the same pattern as ExpanderMonitorowanie_Expanded, for the information
        /// tab.
        /// </summary>
        private void ExpanderInformacje_Expanded(object sender, RoutedEventArgs e)
        {
            if (!(WyswietlOknoZapisKonfig().Equals(WynikZapis.WrocDoKonfig)))
            {
                Rozwin(sender as Expander);
                TabControlPanel.SelectedValue = "Informacje";
            }
            else
            {
                (sender as Expander).IsExpanded = false;
                // Wracamy do konfiguracji
                ExpanderKonfiguracja.IsExpanded = true;
                ExpanderKonfiguracja.Focus();
            }
        }

        /// <summary>
        /// funkcja zwijajaca starszy expander
        /// </summary>
        /// <param name="aExpander">Expander ktory jest rozwiniety</param>
        private void Rozwin(Expander aExpander)
        {
            // Works like an accordion: every other Expander that is a direct child of GridExpander
            // is collapsed. Expanders nested deeper are not affected.
            foreach (Object child in GridExpander.Children){
                if ((child is Expander) && (child != aExpander))
                {
                    ((Expander)child).IsExpanded = false;
                }
            }
        }

        /// <summary>
        /// Funkcja odczytujaca konfiguracje i przypisujaca ja do pol formatki
        /// </summary>
        private void PrzypiszKonfigDoFormatki()
        {
            // A new Konfiguracja is built on each call, and the handler is attached before the
            // values are copied in. Each assignment that raises PropertyChanged then reaches
            // KonfigUsluga_PropertyChanged. That call enables or disables the proxy and log-path
            // fields to match the loaded values, and also sets fInformujUslugeOKonfig.
            fKonfigPanel = new Konfiguracja();
            fKonfigPanel.KonfigUsluga.PropertyChanged += KonfigUsluga_PropertyChanged;
            


            // This makes the manager reread the configuration from storage, so the form starts
            // from the stored state rather than from earlier edits.
            fManagerKonfig.OdczytajKonfiguracje(false);

            // Konfiguracja uslugi

            // Polaczenie z serwerem
            fKonfigPanel.KonfigUsluga.AdresSerwera = fManagerKonfig.KonfigUsluga.AdresSerwera;
            fKonfigPanel.KonfigUsluga.AdresSerweraRoute = fManagerKonfig.KonfigUsluga.AdresSerweraRoute;
            fKonfigPanel.KonfigUsluga.InterOdpytSerwer = fManagerKonfig.KonfigUsluga.InterOdpytSerwer;
            fKonfigPanel.KonfigUsluga.InterCheckParams = fManagerKonfig.KonfigUsluga.InterCheckParams;
            fKonfigPanel.KonfigUsluga.WymagaProxy = fManagerKonfig.KonfigUsluga.WymagaProxy;
            fKonfigPanel.KonfigUsluga.AdresSerweraProxy = fManagerKonfig.KonfigUsluga.AdresSerweraProxy;
            fKonfigPanel.KonfigUsluga.LoginProxy = fManagerKonfig.KonfigUsluga.LoginProxy;
            fKonfigPanel.KonfigUsluga.HasloProxy = fManagerKonfig.KonfigUsluga.HasloProxy;

            // Katalog wymiany
            fKonfigPanel.KonfigUsluga.SciezkaKatalWym = fManagerKonfig.KonfigUsluga.SciezkaKatalWym;
            fKonfigPanel.KonfigUsluga.InterOdpytKatalWym = fManagerKonfig.KonfigUsluga.InterOdpytKatalWym;

            // Dziennik zdarzen
            fKonfigPanel.KonfigUsluga.PoziomLogDziennik = fManagerKonfig.KonfigUsluga.PoziomLogDziennik;
            fKonfigPanel.KonfigUsluga.PoziomLogPanelAdmin = fManagerKonfig.KonfigUsluga.PoziomLogPanelAdmin;
            fKonfigPanel.KonfigUsluga.WlaczLogPlikTekst = fManagerKonfig.KonfigUsluga.WlaczLogPlikTekst;
            fKonfigPanel.KonfigUsluga.SciezkaPlikTekst = fManagerKonfig.KonfigUsluga.SciezkaPlikTekst;
            fKonfigPanel.KonfigUsluga.WlaczLogPlikXML = fManagerKonfig.KonfigUsluga.WlaczLogPlikXML;
            fKonfigPanel.KonfigUsluga.SciezkaPlikXML = fManagerKonfig.KonfigUsluga.SciezkaPlikXML;
            fKonfigPanel.KonfigUsluga.WlaczLogPlikDziennikWin = fManagerKonfig.KonfigUsluga.WlaczLogPlikDziennikWin;
            fKonfigPanel.KonfigUsluga.WlaczRejBledow = fManagerKonfig.KonfigUsluga.WlaczRejBledow;
            fKonfigPanel.KonfigUsluga.UseIrapDll = fManagerKonfig.KonfigUsluga.UseIrapDll;

            // Konfiguracja panelu admin
            fKonfigPanel.KonfigPanel.RozmiarBuforaOkna = fManagerKonfig.KonfigPanel.RozmiarBuforaOkna;
            fKonfigPanel.KonfigPanel.MinimalizujDoZasob = fManagerKonfig.KonfigPanel.MinimalizujDoZasob;

            // Konfiguracja agenta
            fKonfigPanel.KonfigUsluga.KonfigAgent = fManagerKonfig.KonfigUsluga.KonfigAgent;
            // Changes to the agent settings and to whichever database connection already exists
            // also set the flag that tells the service about new configuration.
            fKonfigPanel.KonfigUsluga.KonfigAgent.PropertyChanged += KonfigUsluga_PropertyChanged;

            if (fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird != null)
            {
                fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.PropertyChanged += KonfigUsluga_PropertyChanged;
            }

            if (fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaOracle != null)
            {
                fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaOracle.PropertyChanged += KonfigUsluga_PropertyChanged;
            }

            // Przepinanie pol na formatce do konfiguracji
            ComboBoxPoziomLogPanel.DataContext = fKonfigPanel;
            GridKonfiguracja.DataContext = fKonfigPanel;
        }

        /// <summary>
        /// Funkcja przypisujaca pola z formatki do obiektu konfiguracji
        /// </summary>
        private void PrzypiszPolaDoKonfig()
        {
            // Hands the panel's configuration objects to the manager. KonfigUsluga is a reference
            // type, so the manager and the form share it until PrzypiszKonfigDoFormatki builds a
            // new copy.
            fManagerKonfig.KonfigUsluga = fKonfigPanel.KonfigUsluga;
            fManagerKonfig.KonfigPanel = fKonfigPanel.KonfigPanel;
        }

        /// <summary>
        /// Rewrites the schedule file from the hour list. The existing file is deleted first, and a
        /// new file is written only if the list has at least one hour, so an empty list leaves no
        /// file. The output is a harmonogram root holding promocje, which holds one godzina element
        /// per hour, and WczytajHarmonogram reads that back. Errors are ignored.
        /// </summary>
        private void ZapiszHarmonogram()
        {
            try
            {
                // The watcher is paused so the delete and write made here do not trigger the clear
                // and reload handlers. The finally block turns it back on even when writing fails.
                watcher.EnableRaisingEvents = false;

                var plikHarmonogram = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Harmonogram.config");
                if (File.Exists(plikHarmonogram))
                {
                    File.Delete(plikHarmonogram);
                }

                if (HarmonogramGodziny.Items.Count > 0)
                {
                    var root = new XElement("harmonogram");
                    var promocje = new XElement("promocje");
                    foreach (var item in HarmonogramGodziny.Items)
                    {
                        promocje.Add(new XElement("godzina", item));
                    }

                    root.Add(promocje);
                    File.WriteAllText(plikHarmonogram, root.ToString(SaveOptions.None));
                }
            }
            catch (Exception)
            {
                //ignoruj
            }
            finally
            {
                watcher.EnableRaisingEvents = true;
            }
        }

        /// <summary>
        /// Funkcja zapisujaca konfiguracje do pliku i powiadamiajaca usluge o tym fakcie
        /// </summary>
        private void ZapiszKonfiguracje()
        {
            // The order is: copy the form into the manager, write the file, tell a running service
            // if settings changed, show the restart notice, reset the edit flags, then write the
            // schedule. If any step throws, a message is shown and the remaining steps, including
            // the flag reset, are skipped.
            try
            {
                PrzypiszPolaDoKonfig();
                fManagerKonfig.ZapiszKonfiguracje();

                if (fInformujUslugeOKonfig)
                {
                    if (fUslugaStatusMonitor.Status == UslugaStatus.Uruchomiona)
                    {
                        using (var klient = new WCFIPCClient(new InstanceContext(this)))
                        {
                            // OdswiezKonfiguracje is sent over a short-lived client that is
                            // disposed straight after the call.
                            klient.OdswiezKonfiguracje();
                        }
                    }
                }

                if (fInformujWymRestartUslugi)
                {
                    new WindowMsgBox
                        {
                            KomunikatDoWyswietlenia = Teksty.ZmianaPolaczeniaZBazaRestartAktualizatora,
                            Owner = this
                        }.ShowDialog();

                    fInformujWymRestartUslugi = false;
                }

                // Zeruj flage
                fInformujUslugeOKonfig = false;
                // After a save there is nothing to cancel. fIgnorujZmiane is set back to true, so
                // validation pauses until the next edit.
                HyperlinkAnulujZmiany.IsEnabled = false;
                fIgnorujZmiane = true;

                ZapiszHarmonogram();
            }
            catch (Exception ex)
            {
                MessageBox.Show(
                    string.Format("Wystąpił błąd podczas zapisywania konfiguracji.\nSzczegóły: {0}", ex.Message),
                    "Błąd", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Sprawdzenie czy w konfiguracji zmieniono baze danych
        /// </summary>
        /// <returns>true - jezeli zmiona zostala baza danych</returns>
        private bool CzyZmienionoBaze()
        {
            // Reports a change when the database type differs, or when, for the same type, the
            // connection objects of that type differ by the != operator. Any type other than the
            // two handled here gives false.
            var konfNowa = fKonfigPanel.KonfigUsluga.KonfigAgent;
            var konfStara = fManagerKonfig.KonfigUsluga.KonfigAgent;

            if (konfNowa.TypBazyDanych != konfStara.TypBazyDanych)
            {
                return true;
            }

            if (konfNowa.TypBazyDanych == TypBazyDanychAgenta.Firebird)
            {
                return konfNowa.KonfiguracjaFirebird != konfStara.KonfiguracjaFirebird;
            }

            if (konfNowa.TypBazyDanych == TypBazyDanychAgenta.Oracle)
            {
                return konfNowa.KonfiguracjaOracle != konfStara.KonfiguracjaOracle;
            }

            return false;
        }

        /// <summary>
        /// Funkcja przywracajaca konfiguracje z pliku
        /// </summary>
        private void PrzywrocKonfiguracje()
        {
            // Rebuilding the copy from storage replaces the form's bindings and discards the
            // edits. Flags, markers and the hour list are reset after that.
            PrzypiszKonfigDoFormatki();

            HyperlinkAnulujZmiany.IsEnabled = false;
            fInformujUslugeOKonfig = false;
            // This must come after PrzypiszKonfigDoFormatki, because the values bound during the
            // rebuild can fire the change handlers, which clear the flag while the configuration
            // tab is open.
            fIgnorujZmiane = true;

            // Ukrywanie walidacji po przywroceniu konfiguracji
            CzyPolaczenieSerwerZwalidowane = Visibility.Hidden;
            CzyPolaczenieKatalWymZwalidowane = Visibility.Hidden;
            CzyDziennikZdarzenZwalidowany = Visibility.Hidden;
            CzyPanelAdminZwalidowany = Visibility.Hidden;
            CzyPolaczenieZBazaZwalidowane = Visibility.Hidden;

            WczytajHarmonogram();
        }

        /// <summary>
        /// Walidacja przed zapisem konfiguracj - sprawdza czy zostaly spelnione warunki walidacji
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void ZapiszKonfig_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            //Walidacja 
            if (!fIgnorujZmiane)
            {

                // Validation runs only when there are pending edits. Otherwise e.CanExecute keeps
                // its default of false, so the save command stays disabled until something is
                // changed. Each group's error state comes from the WPF Validation.GetHasError of
                // its controls.
                var bladWalidacjiPanelSerwer = Validation.GetHasError(TextBoxAdrSerwer) ||
                                               Validation.GetHasError(TextBoxIntOdpSerwer);            
                
                var bladWalidacjiDziennikZdarzen = Validation.GetHasError(TextBoxPlikTekstSciezka) ||
                                                   Validation.GetHasError(TextBoxPlikXMLSciezka);
                var bladWalidacjiPanelAdmin = Validation.GetHasError(TextBoxRozmiarBuf);

                var bladWalidacjiPanelZBaza = false;

                // Only the controls of the database type currently selected are checked. Any other
                // type counts as having no database errors.
                switch ((TypBazyDanychAgenta) ComboBoxBaza.SelectedValue)
                {
                    case TypBazyDanychAgenta.Firebird:
                        bladWalidacjiPanelZBaza = Validation.GetHasError(TextBoxFirebirdZrodlo) ||
                                                     Validation.GetHasError(TextBoxFirebirdNazwa) ||
                                                     Validation.GetHasError(TextBoxFirebirdUzytk) ||
                                                     Validation.GetHasError(PasswordBoxFirebirdHaslo) ||
                                                     Validation.GetHasError(TextBoxFirebirdDialekt);
                        break;
                    case TypBazyDanychAgenta.Oracle:
                        bladWalidacjiPanelZBaza = Validation.GetHasError(TextBoxOracleNazwaSerwera) ||
                                                     Validation.GetHasError(TextBoxOracleSchemat) ||
                                                     Validation.GetHasError(TextBoxOracleUzytk) ||
                                                     Validation.GetHasError(PasswordBoxOracleHaslo);
                        break;
                    default:
                        bladWalidacjiPanelZBaza = false;
                        break;
                }

                if (bladWalidacjiPanelSerwer)
                {
                    CzyPolaczenieSerwerZwalidowane = Visibility.Visible;
                }
                else
                {
                    CzyPolaczenieSerwerZwalidowane = Visibility.Hidden;
                }

                if (bladWalidacjiPanelZBaza)
                {
                    CzyPolaczenieZBazaZwalidowane = Visibility.Visible;
                }
                else
                {
                    CzyPolaczenieZBazaZwalidowane = Visibility.Hidden;
                }

                if (bladWalidacjiDziennikZdarzen)
                {
                    CzyDziennikZdarzenZwalidowany = Visibility.Visible;
                }
                else
                {
                    CzyDziennikZdarzenZwalidowany = Visibility.Hidden;
                }

                if (bladWalidacjiPanelAdmin)
                {
                    CzyPanelAdminZwalidowany = Visibility.Visible;
                }
                else
                {
                    CzyPanelAdminZwalidowany = Visibility.Hidden;
                }

                // An error in any single group disables saving. The marker of each group shows
                // separately, through the assignments above.
                if ((bladWalidacjiPanelSerwer | bladWalidacjiDziennikZdarzen | bladWalidacjiPanelAdmin |
                    bladWalidacjiPanelZBaza))
                {
                    e.CanExecute = false;
                }
                else
                {
                    e.CanExecute = true;
                }
            }
            // This runs on every requery, so the cancel link stays enabled exactly while
            // fIgnorujZmiane is false.
            HyperlinkAnulujZmiany.IsEnabled = !fIgnorujZmiane;
        }

        /// <summary>
        /// Funkcja zapisujaca konfiguracje
        /// </summary>
        private void ZapiszKonfig_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Runs only when CanExecute has allowed it, that is, when there are edits and no
            // validation errors.
            ZapiszKonfiguracje();
        }

        /// <summary>
        /// Callback zdarzenia PropertyChanged grup parametrow konfiguracji
        /// </summary>
        /// <param name="sender">Obiekt wywolujacy zdarzenie</param>
        /// <param name="e">Obiekt zawierajacy parametry zdarzenia</param>
        private void KonfigUsluga_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler switches on the runtime type name of the sender. For the service
            // settings, a change to the proxy switch or to one of the two log-file switches
            // enables or disables the matching fields, but only when the new string parses as a
            // bool. Firebird and Oracle changes have no UI effect here. Every call, of any type,
            // marks the configuration as needing to be sent to the service.
            switch (sender.GetType().Name)
            {
                case "KonfiguracjaUsluga":
                    var konfUslugaTmp = sender as KonfiguracjaUsluga;
                    bool proxyStatus;
                    if (e.PropertyName.Equals("WymagaProxy"))
                    {
                        if (bool.TryParse(konfUslugaTmp.WymagaProxy, out proxyStatus))
                        {
                            TextBoxAdrSerwerProxy.IsEnabled = proxyStatus;
                            TextBoxLoginProxy.IsEnabled = proxyStatus;
                            PassBoxHasloProxy.IsEnabled = proxyStatus;
                        }
                    }
		    bool plikTekstStatus;
                    if (e.PropertyName.Equals("WlaczLogPlikTekst"))
                    {
                        if (bool.TryParse(konfUslugaTmp.WlaczLogPlikTekst, out plikTekstStatus))
                        {
                            TextBoxPlikTekstSciezka.IsEnabled = plikTekstStatus;
                        }
                    }
                    bool plikXMLStatus;
                    if (e.PropertyName.Equals("WlaczLogPlikXML"))
                    {
                        if (bool.TryParse(konfUslugaTmp.WlaczLogPlikXML, out plikXMLStatus))
                        {
                            TextBoxPlikXMLSciezka.IsEnabled = plikXMLStatus;
                        }
                    }

                    break;
                case "KonfiguracjaPolaczeniaFirebird":
                    break;
                case "KonfiguracjaPolaczeniaOracle":
                    break;
            }
            fInformujUslugeOKonfig = true;
        }

        private void KonfigPanel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Funkcja przywracajaca oryginalna konfiguracje z pliku
        /// </summary>
        private void HyperlinkAnulujZmiany_Click(object sender, RoutedEventArgs e)
        {
            // Discards the edits by reloading from storage, the same path as choosing NieZapisuj
            // in the save dialog.
            PrzywrocKonfiguracje();
        }

        /// <summary>
        /// Odswiezenie dziennika po zmianie poziomu logowania
        /// </summary>
        private void ComboBoxPoziomLogPanel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A new log level takes effect at once. The whole panel copy, including any other
            // pending edits, is written through the manager. The client log then rereads its
            // configuration, and a running service is told to do the same.
            if (ComboBoxPoziomLogPanel.SelectedItem != null)
            {
                //Wyzwolic zapis i wymusic odswierzenie dziennika
                PrzypiszPolaDoKonfig();
                fManagerKonfig.ZapiszKonfiguracje();
                fDziennikKlienta.OdczytajKonfiguracje();

                if (fUslugaStatusMonitor.Status == UslugaStatus.Uruchomiona)
                {
                    using (var klient = new WCFIPCClient(new InstanceContext(this)))
                    {
                        klient.OdswiezKonfiguracje();
                    }
                }
            }

        }

        private void PasswordBoxKonfiguracja_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Edits count only while the configuration tab (index 2) is selected. Values written
            // by bindings while another tab is shown therefore do not mark the form as changed.
            if (TabControlPanel.SelectedIndex == 2){

                fIgnorujZmiane = false;
            }
        }

        /// <summary>
        /// Text changes follow the same configuration-tab rule as the password handler.
        /// </summary>
        private void TextBoxKonifguracja_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (TabControlPanel.SelectedIndex == 2){

                fIgnorujZmiane = false;
            }
        }

        /// <summary>
        /// Checkbox clicks follow the same configuration-tab rule.
        /// </summary>
        private void CheckBoxKonfiguracja_Click(object sender, RoutedEventArgs e)
        {
            if (TabControlPanel.SelectedIndex == 2){

                fIgnorujZmiane = false;
            }
        }

        /// <summary>
        /// Combo selections follow the same configuration-tab rule. ComboBoxBaza_SelectionChanged
        /// also calls this handler.
        /// </summary>
        private void ComboBoxKonfiguracja_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TabControlPanel.SelectedIndex == 2){

                fIgnorujZmiane = false;
            }
        }

        /// <summary>
        /// The selection is matched on the item's displayed text. The panel for the chosen database
        /// is shown and the other one collapsed. If no connection of that type exists yet, one is
        /// created from the default resources and watched for changes. The previous test result is
        /// reset because it belonged to the earlier settings. Finally, the selection counts as an
        /// edit under the configuration-tab rule.
        /// </summary>
        private void ComboBoxBaza_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (ComboBoxBaza.SelectedItem != null)
            {
                switch ((ComboBoxBaza.SelectedItem as System.Windows.Controls.ComboBoxItem).Content.ToString())
                {
                    case "Baza danych Firebird":
                        PanelFirebird.Visibility = Visibility.Visible;
                        PanelOracle.Visibility = Visibility.Collapsed;
                        if (fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird == null)
                        {
                            fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaPolaczenia = new KonfiguracjaPolaczeniaFirebird
                            {
                                ZrodloDanych = Wspolny.Zasoby.KonfDomyslne.KonfiguracjaFirebirdZrodloDanych,
                                NazwaSerwera = Wspolny.Zasoby.KonfDomyslne.KonfiguracjaFirebirdNazwaSerwera,
                                User = Wspolny.Zasoby.KonfDomyslne.KonfiguracjaFirebirdUser,
                                Haslo = Wspolny.Zasoby.KonfDomyslne.KonfiguracjaFirebirdHaslo,
                                Dialekt = Int32.Parse(Wspolny.Zasoby.KonfDomyslne.KonfiguracjaFirebirdDialekt)
                            };

                            new System.Windows.Forms.Binding("Text", fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.ZrodloDanych, "");

                            fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaFirebird.PropertyChanged += KonfigUsluga_PropertyChanged;
                            FirePropertyChanged("fKonfigPanel");
                        }

                        break;
                        case "Baza danych Oracle":
                        {
                            PanelFirebird.Visibility = Visibility.Collapsed;
                            PanelOracle.Visibility = Visibility.Visible;

                            if (fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaOracle == null)
                            {
                                fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaPolaczenia = new KonfiguracjaPolaczeniaOracle
                                {
                                    NazwaSerwera = Wspolny.Zasoby.KonfDomyslne.KonfiguracjaOracleNazwa,
                                    Schemat = Wspolny.Zasoby.KonfDomyslne.KonfiguracjaOracleSchemat,
                                    User = Wspolny.Zasoby.KonfDomyslne.KonfiguracjaOracleUser,
                                    Haslo = Wspolny.Zasoby.KonfDomyslne.KonfiguracjaOracleHaslo
                                };

                                fKonfigPanel.KonfigUsluga.KonfigAgent.KonfiguracjaOracle.PropertyChanged += KonfigUsluga_PropertyChanged;

                                FirePropertyChanged("fKonfigPanel");
                            }

                        }

                        break;
                }

                // Reset statusu polaczenia
                TextBlockTestPolZBazaWynik.Text = Teksty.PolaczenieTestoweDoBazyNieznane;
                ImagePolTestPolZBazaWynik.DataContext = DiagnStatus.Nieznany;
            }
            ComboBoxKonfiguracja_SelectionChanged(sender, e);
        }

        /// <summary>
        /// A stopped or uninstalled service is reported directly in the result box. Otherwise the
        /// ping uses the address and proxy values currently in the form rather than the saved
        /// configuration, so an address can be tested before it is saved. The call runs
        /// synchronously on the UI thread.
        /// </summary>
        private void HyperlinkPolTestSerwer_Click(object sender, RoutedEventArgs e)
        {
            if (fUslugaStatusMonitor.Status == UslugaStatus.Zatrzymana)
            {
                ImagePolTestSerwer.DataContext = false;
                TextBoxKomunikatPing.Text = Teksty.NajpierwUruchomUsluge;
                return;
            }

            if (fUslugaStatusMonitor.Status == UslugaStatus.NieZainstalowana)
            {
                ImagePolTestSerwer.DataContext = false;
                TextBoxKomunikatPing.Text = Teksty.NajpierwZainstalujUsluge;
                return;
            }

            String statusPolaczeniaSerwer;
            String komunikatPing;
            String czasPing = "";
            bool statusSerwer;

            TextBoxCzasOdpSerwer.Clear();
            TextBoxKomunikatPing.Clear();
            statusSerwer = fDiagnostyka.PingSerwer(out statusPolaczeniaSerwer, out komunikatPing,
                                                   out czasPing, TextBoxAdrSerwer.Text, CheckBoxWymagaProxy.IsChecked.Value, TextBoxAdrSerwerProxy.Text, TextBoxLoginProxy.Text, PassBoxHasloProxy.Password);
            ImagePolTestSerwer.DataContext = statusSerwer;
            TextBoxKomunikatPing.Text = statusPolaczeniaSerwer;
            TextBoxCzasOdpSerwer.Text = czasPing.ToString();
        }
        #endregion

        #endregion

        #region Diagnostyka

        /// <summary>
        /// Called from the diagnostics side, so the changes go through the dispatcher. Zatrzymana
        /// disables both the run link and the report link, and any other state enables them.
        /// </summary>
        private void fDiagnostyka_OnLogDiagnostykaStatusChange(DiagnostykaStan aStatus)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate {
                if (aStatus == DiagnostykaStan.Zatrzymana) {
                    HyperlinkUruchomDiagn.IsEnabled = false;
                    HyperlinkZapiszDiagnRaport.IsEnabled = false;
                }
                else {
                    HyperlinkUruchomDiagn.IsEnabled = true;
                    HyperlinkZapiszDiagnRaport.IsEnabled = true;
                }
            }));
        }

        /// <summary>
        /// Builds the diagnostic text from inline runs. Nieznany writes the message followed by "
        /// ... " on the same line. Poprawny then appends its message, so "Łączenie" followed by a
        /// Poprawny "OK" reads "Łączenie ... OK". Niepoprawny writes a red "Błąd", a blank line,
        /// the error description and, if present, green advice text. A line break ends the entry
        /// only when the owner status is still Nieznany.
        /// </summary>
        private void DodajStatusDiagn(TextBlock aTextBlockDiagn, LogDiagnostyka aLogDiagnostyka)
        {
            switch (aLogDiagnostyka.StatusZdarzenia) {
                case DiagnStatus.Poprawny:
                    aTextBlockDiagn.Inlines.Add(new Run() { Text = aLogDiagnostyka.Komunikat });
                    if (aLogDiagnostyka.StatusWlasciciel == DiagnStatus.Nieznany) {
                        aTextBlockDiagn.Inlines.Add(new Run() {Text = " \r\n"});
                    }
                    break;
                case DiagnStatus.Nieznany:
                    aTextBlockDiagn.Inlines.Add(new Run() { Text = aLogDiagnostyka.Komunikat + " ... " });
                    break;
                case DiagnStatus.Niepoprawny:
                    aTextBlockDiagn.Inlines.Add(new Run() { Foreground = Brushes.Red, Text = "Błąd" });
                    if (aTextBlockDiagn.Inlines.Count != 0) {
                        aTextBlockDiagn.Inlines.Add(new Run() { Text = " \r\n\r\n" });
                    }
                    aTextBlockDiagn.Inlines.Add(new Run() { Foreground = Brushes.Red, Text = "Opis błędu: " });
                    aTextBlockDiagn.Inlines.Add(new Run() { Text = aLogDiagnostyka.Komunikat });
                    if (!string.IsNullOrEmpty(aLogDiagnostyka.KomunikatRozszerzony)) {
                        aTextBlockDiagn.Inlines.Add(new Run() { Foreground = Brushes.Green, Text = "\r\nPorada: " });
                        aTextBlockDiagn.Inlines.Add(new Run() { Text = aLogDiagnostyka.KomunikatRozszerzony });
                    }

                    if (aLogDiagnostyka.StatusWlasciciel == DiagnStatus.Nieznany) {
                        aTextBlockDiagn.Inlines.Add(new Run() { Text = " \r\n" });
                    }
                    break;
            }
        }

        /// <summary>
        /// Each diagnostics log entry is sent, by owner, to its status property and its text block,
        /// and that section's expander is opened. The work goes through the dispatcher because
        /// entries come from the diagnostics side.
        /// </summary>
        private void fDiagnostyka_OnLogDiagnostykaChange(LogDiagnostyka args)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate{
                switch (args.Wlasciciel) {
                    case WlascicielZdarzenia.PolaczenieZUsluga:
                        PolaczenieZUslugaStatus = args.StatusWlasciciel;
                        DodajStatusDiagn(TextBlockPolaczenieZUsluga, args);
                        ExpanderPolZUsluga.IsExpanded = true;
                        break;
                    case WlascicielZdarzenia.PolaczenieZUslugaAkt:
                        PolaczenieZUslugaAktStatus = args.StatusWlasciciel;
                        DodajStatusDiagn(TextBlockPolaczenieZUslugaAkt, args);
                        ExpanderPolZUslugaAkt.IsExpanded = true;
                        break;
                    case WlascicielZdarzenia.PolaczenieAgentaZBaza:
                        PolaczenieZAgentemStatus = args.StatusWlasciciel;
                        DodajStatusDiagn(TextBlockPolaczenieZBazaDanych, args);
                        ExpanderPolZBazaDanych.IsExpanded = true;
                        break;
                    case WlascicielZdarzenia.PolaczenieAgentaZIrap:
                        PolaczenieZIrapStatus = args.StatusWlasciciel;
                        DodajStatusDiagn(TextBlockPolaczenieZIrap, args);
                        ExpanderPolZIrap.IsExpanded = true;
                        break;
                    case WlascicielZdarzenia.PolaczenieZSerwerem:
                        PolaczenieZSerweremStatus = args.StatusWlasciciel;
                        DodajStatusDiagn(TextBlockPolaczenieZSerwerem, args);
                        ExpanderPolZSerwerem.IsExpanded = true;
                        break;
                    case WlascicielZdarzenia.ZgodnoscWersji:
                        ZgodnoscWersjiStatus = args.StatusWlasciciel;
                        DodajStatusDiagn(TextBlockZgodnoscWersji, args);
                        ExpanderZgodnoscWersji.IsExpanded = true;
                        break;
                }
            }));
        }

        /// <summary>
        /// Before the diagnostics start, four section expanders are collapsed, every status is
        /// reset to Nieznany, and the text blocks are emptied. Setting Text to empty also removes
        /// the runs that DodajStatusDiagn appended.
        /// </summary>
        private void HyperlinkUruchomDiagn_Click(object sender, RoutedEventArgs e)
        {
            ExpanderPolZUsluga.IsExpanded = false;
            ExpanderPolZBazaDanych.IsExpanded = false;
            ExpanderPolZSerwerem.IsExpanded = false;
            ExpanderZgodnoscWersji.IsExpanded = false;

            PolaczenieZUslugaStatus = DiagnStatus.Nieznany;
            PolaczenieZUslugaAktStatus = DiagnStatus.Nieznany;
            PolaczenieZAgentemStatus = DiagnStatus.Nieznany;
            PolaczenieZIrapStatus = DiagnStatus.Nieznany;
            CertyfikatyStatus = DiagnStatus.Nieznany;
            PolaczenieZSerweremStatus = DiagnStatus.Nieznany;
            ZgodnoscWersjiStatus = DiagnStatus.Nieznany;
            TextBlockPolaczenieZUsluga.Text = "";
            TextBlockPolaczenieZUslugaAkt.Text = "";
            TextBlockPolaczenieZBazaDanych.Text = "";
            TextBlockPolaczenieZIrap.Text = "";
            TextBlockPolaczenieZSerwerem.Text = "";
            TextBlockZgodnoscWersji.Text = "";

            fDiagnostyka.UruchomDiagnostyke();
        }

        /// <summary>
        /// IPC callback that hands the agent's diagnostic report back to the diagnostics object.
        /// </summary>
        public void AgentRaportDiagnDoGUI(AgentRaportDiagnostycznyOdpowiedz aAgentRaportDiagn)
        {
            fDiagnostyka.PotwierdzOdebranieRaportuDiagn(aAgentRaportDiagn);
        }

        /// <summary>
        /// Uses the Windows Forms save dialog, which the using block disposes. The report is
        /// written only when the user confirms with OK.
        /// </summary>
        private void HyperlinkZapiszDiagnRaport_Click(object sender, RoutedEventArgs e)
        {
            using (var dialog = new System.Windows.Forms.SaveFileDialog())
            {
                dialog.Filter = "Plik raportu (.html)|*.html";
                dialog.FileName = "RaportDiagnostyka";
                if (dialog.ShowDialog().Equals(System.Windows.Forms.DialogResult.OK))
                {
                    fDiagnostyka.ZapiszDoPliku(dialog.FileName);
                }
            }
        }

        /// <summary>
        /// May be called from IPC or worker threads, so the window is built through the dispatcher.
        /// The assembly list is copied into an ObservableCollection, and the window opens without
        /// blocking.
        /// </summary>
        public void WersjaSrodowiskaKlienckiegoDoGUI(WersjaPlikowSrodowiska aWersjaSrodowiska)
        {
            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate
            {
                var okno = new WindowWersjePlikow();
                okno.Owner = Application.Current.MainWindow;

                var wersjeOrg = new ObservableCollection<DaneWersjiAssembly>();
                foreach (var lista in aWersjaSrodowiska.WykazAssembly) {
                    wersjeOrg.Add(lista);
                }

                okno.InformacjeOWersji = wersjeOrg;
                okno.Show();
            }));
        }



        /// <summary>
        /// Walks the visual tree depth first and yields every descendant of type T. A parent is
        /// yielded before its own descendants, and a null start yields nothing. The walk is lazy,
        /// so the tree is read only while the result is enumerated.
        /// </summary>
        public static IEnumerable<T> ZnajdzKontrolki<T>(DependencyObject aObiekt) where T : DependencyObject
        {
            if (aObiekt != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(aObiekt); i++)
                {
                    var kontrolkaDziecko = VisualTreeHelper.GetChild(aObiekt, i);

                    if ((kontrolkaDziecko != null) && kontrolkaDziecko is T)
                    {
                        yield return (T)kontrolkaDziecko;
                    }

                    foreach (T wnetrzneKontrolki in ZnajdzKontrolki<T>(kontrolkaDziecko))
                    {
                        yield return wnetrzneKontrolki;
                    }
                }
            }
        }
        #endregion

        #region Implementacja IIpcCallback
        /// <summary>
        /// IPC callback that passes the agent's ping answer to the diagnostics object.
        /// </summary>
        public void AgentPingDoGUI(AgentPingOdpowiedz aAgentPing)
        {
            fDiagnostyka.PotwierdzOdebraniePinga(aAgentPing);
        }

        /// <summary>
        /// The agent status is set first, and then the hint is overwritten with a fixed word,
        /// because the status setter has already written the enum name. A good agent turns the tray
        /// OK only together with an available server and a running service, while a bad one turns
        /// it to error at once. While iRap is still unknown and the service runs, the service is
        /// asked to check iRap, and any failure is logged as an error.
        /// </summary>
        private void fMonitorAgenta_OnAgentStatusChange(bool aStatus)
        {
            CzyOstUdanePolAgent = aStatus ? AgentStatus.Poprawne : AgentStatus.Niepoprawne;

            if (aStatus)
            {
                OstUdanePolAgentHint = "poprawne";
                if ((CzyOstUdanePolSerwer == SerwerStatus.Dostepny && CzyOstUdanePolAgent == AgentStatus.Poprawne) &&
                    fUslugaStatusMonitor.Status == UslugaStatus.Uruchomiona)
                {
                    UstawIkonaZasobnik(true);
                }
            }
            else
            {
                OstUdanePolAgentHint = "niepoprawne";
                UstawIkonaZasobnik(false);
            }

            if (CzyOstUdanePolIrap == IrapStatus.Nieznane && fUslugaStatusMonitor.Status == UslugaStatus.Uruchomiona)
            {
                try
                {
                    using (var myCallBack = new WCFIPCClient(new InstanceContext(this)))
                    {
                        myCallBack.SprawdzTerazIrapa();
                    }
                }
                catch (Exception ex)
                {
                    fDziennikKlienta.Dodaj(TypZdarzeniaLog.Blad, 0, "Błąd podczas sprawdzania stanu iRapa. Szczegóły: " + ex);
                }
            }
        }
        #endregion


        #region Implementacja Data binding

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        private void FirePropertyChanged(string aPropertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this,  new PropertyChangedEventArgs(aPropertyName));
            }
        }

        #endregion

        #region Instalacja i deinstalacja
        /// <summary>
        /// Any installation error is shown to the user and is not rethrown.
        /// </summary>
        private void HyperlinkInstalUsluga_Click(object sender, RoutedEventArgs e)
        {
            var narzedzia = new Narzedzia();
            try {
                narzedzia.ZainstalujUsluge();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Informacja", MessageBoxButton.OK);
            }
        }

        /// <summary>
        /// This is the WPF dialog from Microsoft.Win32, whose ShowDialog returns a nullable bool.
        /// The filter is labelled with a specific DLL name but accepts any .dll file.
        /// </summary>
        private void HyperlinkInstalDll_Click(object sender, RoutedEventArgs e)
        {
            var pathOpen = new OpenFileDialog();
            pathOpen.DefaultExt = ".dll";
            pathOpen.Filter = "ZSDKatalogWymiany.dll|*.dll";

            if (pathOpen.ShowDialog() == true)
            {
                var narzedzia = new Narzedzia();
                try
                {
                    narzedzia.ZainstalujDLL(pathOpen.FileName);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Informacja", MessageBoxButton.OK);
                }
            }
        }
        #endregion

        /// <summary>
        /// The link stays disabled until CallbackDajWersjeSrodowiska enables it again, so only one
        /// request is in progress at a time.
        /// </summary>
        private void HyperlinkOdswiezInfoOwersji_Click(object sender, RoutedEventArgs e)
        {
            HyperlinkOdswiezInfoOwersji.IsEnabled = false;
            var wersja = new DiagnAsync(fDiagnostyka.DajWersjeSrodowiska);
            wersja.BeginInvoke(CallbackDajWersjeSrodowiska, wersja);
        }

        /// <summary>
        /// Runs on the thread that completed the delegate call. EndInvoke returns the versions and
        /// rethrows any exception raised by DajWersjeSrodowiska. The grid and the link are then
        /// updated on the UI thread.
        /// </summary>
        private void CallbackDajWersjeSrodowiska(IAsyncResult aWynik)
        {
            var wersja = (DiagnAsync)aWynik.AsyncState;
            var versions = wersja.EndInvoke(aWynik);

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate {
                GridWersjaSrodowiska.DataContext = versions;
                HyperlinkOdswiezInfoOwersji.IsEnabled = true;
            }));
        }

        #region Implementacja interfejsu WCFIPCCallback

        /// <summary>
        /// Odswieza status polaczenia z serwerem
        /// </summary>
        /// <param name="aTest">Status polaczenia z serwerem</param>
        public void SerwerStatusDoGUI(SerwerStatus aTest)
        {
            // The reported status is stored first, then the tray is updated. Dostepny turns it OK
            // only with a good agent and a running service. Every other status turns it to error.
            CzyOstUdanePolSerwer = aTest;
            if (aTest == SerwerStatus.Dostepny)
            {
                if ((CzyOstUdanePolSerwer == SerwerStatus.Dostepny && CzyOstUdanePolAgent == AgentStatus.Poprawne) &&
                    fUslugaStatusMonitor.Status == UslugaStatus.Uruchomiona)
                {
                    UstawIkonaZasobnik(true);
                }
            }
            else
            {
                UstawIkonaZasobnik(false);
            }
        }

        /// <summary>
        /// Odswieza stan polaczenia z iRap
        /// </summary>
        /// <param name="aIrapStatus">Status polaczenia z iRap</param>
        public void IrapStatusDoGUI(IrapPingGuiStatus aIrapStatus)
        {
            // The iRap status follows CzyJestKomunikacja. When the service adds extra text, that
            // text replaces the enum-name hint that the setter has just written.
            if (aIrapStatus.CzyJestKomunikacja)
            {
                CzyOstUdanePolIrap = IrapStatus.Poprawne;
            }
            else
            {
                CzyOstUdanePolIrap = IrapStatus.Niepoprawne;
            }
            if (String.IsNullOrEmpty(aIrapStatus.DodatkoweInformacje))
            {
                OstUdanePolIrapHint = CzyOstUdanePolIrap.ToString();
            }
            else
            {
                OstUdanePolIrapHint = aIrapStatus.DodatkoweInformacje;
            }
        }

        /// <summary>
        /// Builds a temporary agent configuration from the form fields rather than the saved
        /// settings, using a connection wait of 1000 ms. A Firebird dialect that is not an integer
        /// fails at once without contacting anything. When the service is stopped or not installed,
        /// the no-service text is shown. Otherwise this method leaves the "connecting" text in
        /// place, and BazaStatusDoGUI is the method here that writes a final test result.
        /// </summary>
        private void HyperlinkTestPolZBaza_Click(object sender, RoutedEventArgs e)
        {
            TextBlockTestPolZBazaWynik.Text = Teksty.PolaczenieTestoweDoBazyTrwaLaczenie;
            KonfiguracjaAgent konfigAgent = null;

            switch ((TypBazyDanychAgenta)ComboBoxBaza.SelectedValue)
            {
                case TypBazyDanychAgenta.Firebird:
                    int dialekt;
                    if (!Int32.TryParse(TextBoxFirebirdDialekt.Text, out dialekt))
                    {
                        TextBlockTestPolZBazaWynik.Text = Teksty.PolaczenieTestoweDoBazyNieudane;
                        return;
                    }
                    var konfigPolFirebird = new KonfiguracjaPolaczeniaFirebird
                        {
                            ZrodloDanych = TextBoxFirebirdZrodlo.Text,
                            NazwaSerwera = TextBoxFirebirdNazwa.Text,
                            User = TextBoxFirebirdUzytk.Text,
                            Haslo = PasswordBoxFirebirdHaslo.Password,
                            Dialekt = dialekt
                        };

                    konfigAgent = new KonfiguracjaAgent
                        {
                            IdKlienta = -1,
                            IdAgenta = -2,
                            TypBazyDanych = TypBazyDanychAgenta.Firebird,
                            CzasOczekiwaniaNaPolaczenie = TimeSpan.FromMilliseconds(1000),
                            KonfiguracjaPolaczenia = konfigPolFirebird
                        };
                    break;
                case TypBazyDanychAgenta.Oracle:
                    var konfigPolOracle = new KonfiguracjaPolaczeniaOracle
                        {
                            NazwaSerwera = TextBoxOracleNazwaSerwera.Text,
                            Schemat = TextBoxOracleSchemat.Text,
                            User = TextBoxOracleUzytk.Text,
                            Haslo = PasswordBoxOracleHaslo.Password
                        };

                    konfigAgent = new KonfiguracjaAgent
                        {
                            IdKlienta = -1,
                            IdAgenta = -2,
                            TypBazyDanych = TypBazyDanychAgenta.Oracle,
                            CzasOczekiwaniaNaPolaczenie = TimeSpan.FromMilliseconds(1000),
                            KonfiguracjaPolaczenia = konfigPolOracle
                        };
                    break;
            }

            var uslugaStatus = fDiagnostyka.TestujPolaczenieDoBazy(konfigAgent);
            if (uslugaStatus == UslugaStatus.Zatrzymana || UslugaStatus.NieZainstalowana == uslugaStatus)
            {
                TextBlockTestPolZBazaWynik.Text = Teksty.PolaczenieTestoweBrakUslugi;
                ImageAgentStatus.DataContext = DiagnStatus.Nieznany;
            }

        }

        /// <summary>
        /// Maps the database test result to a text and an image status. Dostepna and
        /// NiedostepnaBazy also set the agent status, and with it the hint. NiedostepnaUsluga and
        /// any other value leave the agent status unchanged. Only the text and the image are
        /// updated through the dispatcher.
        /// </summary>
        public void BazaStatusDoGUI(BazaStatus aTest)
        {
            String statusPolaczenia;
            var imageStatus = DiagnStatus.Nieznany;

            switch (aTest) {
                case BazaStatus.Dostepna:
                    statusPolaczenia = Teksty.PolaczenieTestoweDoBazyOK;
                    imageStatus = DiagnStatus.Poprawny;
                    CzyOstUdanePolAgent = AgentStatus.Poprawne;
                    break;
                case BazaStatus.NiedostepnaBazy:
                    statusPolaczenia = Teksty.PolaczenieTestoweDoBazyNieudane;
                    imageStatus = DiagnStatus.Niepoprawny;
                    CzyOstUdanePolAgent = AgentStatus.Niepoprawne;
                    break;
                case BazaStatus.NiedostepnaUsluga:
                    statusPolaczenia = Teksty.PolaczenieTestoweBrakUslugi;
                    imageStatus = DiagnStatus.Nieznany;
                    break;
                default:
                    statusPolaczenia = Teksty.PolaczenieTestoweDoBazyNieznane;
                    imageStatus = DiagnStatus.Nieznany;
                    break;
            }

            Dispatcher.Invoke(DispatcherPriority.Normal, new Action(delegate {
                                                                                 TextBlockTestPolZBazaWynik.Text = statusPolaczenia;
                ImagePolTestPolZBazaWynik.DataContext = imageStatus;
                                                                                   }));
            
        }

        public void ZmianaKonfiguracjiDoGUI(KeyValuePair<String, object> aZmianaKonfiguracji)
        {
            // Only AdresSerwera pushed by the service is taken over. It must be an absolute https
            // address on ks-lanlavex.example or a subdomain of it. Anything else is dropped
            // without a message.
            if (aZmianaKonfiguracji.Key == "AdresSerwera")
            {
                Uri uri;
                if (Uri.TryCreate((string)aZmianaKonfiguracji.Value, UriKind.Absolute, out uri)) {
                    // The leading dot in the suffix keeps a host such as xks-lanlavex.example
                    // from matching. A plain EndsWith on the bare name would accept it.
                    if ((uri.Host != "ks-lanlavex.example") && (!uri.Host.EndsWith(".ks-lanlavex.example"))) return;
                    if (uri.Scheme != Uri.UriSchemeHttps) return;
                }
                else {
                    return;
                }

                // The address goes into the panel's editable copy, not straight into the manager.
                // It reaches storage only through a later save.
                fKonfigPanel.KonfigUsluga.AdresSerwera = (string)aZmianaKonfiguracji.Value;
                FirePropertyChanged("KonfigUsluga.AdresSerwera");
            }
        }


        #endregion
        /// <summary>
        /// This delegate wraps DajWersjeSrodowiska so it can run through BeginInvoke and EndInvoke.
        /// Each caller passes the delegate itself as the async state, for
        /// CallbackDajWersjeSrodowiska to read back.
        /// </summary>
        private delegate WersjaSrodowiska DiagnAsync();

        /// <summary>
        /// The picker value is formatted as 24-hour HH:mm:ss, the same form WczytajHarmonogram
        /// produces, so an hour loaded from the file and the same hour picked here compare equal
        /// and are not added twice. Adding an hour counts as an edit on any tab.
        /// </summary>
        private void DodajGodzine(object sender, RoutedEventArgs e)
        {
            var data = TimePicker.Value.ToString("HH:mm:ss");

            if (HarmonogramGodziny.Items.Contains(data))
                return;

            HarmonogramGodziny.Items.Add(data);
            fIgnorujZmiane = false;
        }

        /// <summary>
        /// Walks the selection from the end. Removing an item from the list also drops it from
        /// SelectedItems, so counting down keeps index i valid. Each removal is located by the
        /// item's position in Items, and the change counts as an edit.
        /// </summary>
        private void UsunGodziny(object sender, RoutedEventArgs e)
        {
            if (HarmonogramGodziny.SelectedItems == null || HarmonogramGodziny.SelectedItems.Count == 0)
                return;

            for (int i = HarmonogramGodziny.SelectedItems.Count-1; i >= 0; i--)
            {
                int index = HarmonogramGodziny.Items.IndexOf(HarmonogramGodziny.SelectedItems[i]);
                HarmonogramGodziny.Items.RemoveAt(index);
            }
            fIgnorujZmiane = false;
        }
    }
}
