namespace GuestJourney.Client.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class App {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal App() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GuestJourney.Client.Resources.App", typeof(App).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string Abbrechen {
            get {
                return ResourceManager.GetString("Abbrechen", resourceCulture);
            }
        }
        
        public static string AbgerechneteLeistungen {
            get {
                return ResourceManager.GetString("AbgerechneteLeistungen", resourceCulture);
            }
        }
        
        public static string Abreise {
            get {
                return ResourceManager.GetString("Abreise", resourceCulture);
            }
        }
        
        public static string Abreisezeit {
            get {
                return ResourceManager.GetString("Abreisezeit", resourceCulture);
            }
        }
        
        public static string AbUhrzeit {
            get {
                return ResourceManager.GetString("AbUhrzeit", resourceCulture);
            }
        }
        
        public static string AccountAnlegen {
            get {
                return ResourceManager.GetString("AccountAnlegen", resourceCulture);
            }
        }
        
        public static string AccountAnlegenFehler {
            get {
                return ResourceManager.GetString("AccountAnlegenFehler", resourceCulture);
            }
        }
        
        public static string AccountGeloescht {
            get {
                return ResourceManager.GetString("AccountGeloescht", resourceCulture);
            }
        }
        
        public static string AccountGeloeschtFehler {
            get {
                return ResourceManager.GetString("AccountGeloeschtFehler", resourceCulture);
            }
        }
        
        public static string AccountLoeschen {
            get {
                return ResourceManager.GetString("AccountLoeschen", resourceCulture);
            }
        }
        
        public static string AccountSuchen {
            get {
                return ResourceManager.GetString("AccountSuchen", resourceCulture);
            }
        }
        
        public static string Adressfelder {
            get {
                return ResourceManager.GetString("Adressfelder", resourceCulture);
            }
        }
        
        public static string Adyen {
            get {
                return ResourceManager.GetString("Adyen", resourceCulture);
            }
        }
        
        public static string AdyenAktiv {
            get {
                return ResourceManager.GetString("AdyenAktiv", resourceCulture);
            }
        }
        
        public static string AdyenMerchantId {
            get {
                return ResourceManager.GetString("AdyenMerchantId", resourceCulture);
            }
        }
        
        public static string AfterArrival {
            get {
                return ResourceManager.GetString("AfterArrival", resourceCulture);
            }
        }
        
        public static string AfterBooking {
            get {
                return ResourceManager.GetString("AfterBooking", resourceCulture);
            }
        }
        
        public static string AfterDeparture {
            get {
                return ResourceManager.GetString("AfterDeparture", resourceCulture);
            }
        }
        
        public static string AktiveLinksLink {
            get {
                return ResourceManager.GetString("AktiveLinksLink", resourceCulture);
            }
        }
        
        public static string Aktualisieren {
            get {
                return ResourceManager.GetString("Aktualisieren", resourceCulture);
            }
        }
        
        public static string Alle {
            get {
                return ResourceManager.GetString("Alle", resourceCulture);
            }
        }
        
        public static string AngemeldetBleiben {
            get {
                return ResourceManager.GetString("AngemeldetBleiben", resourceCulture);
            }
        }
        
        public static string Anmelden {
            get {
                return ResourceManager.GetString("Anmelden", resourceCulture);
            }
        }
        
        public static string Anrede {
            get {
                return ResourceManager.GetString("Anrede", resourceCulture);
            }
        }
        
        public static string Anreise {
            get {
                return ResourceManager.GetString("Anreise", resourceCulture);
            }
        }
        
        public static string Anreisezeit {
            get {
                return ResourceManager.GetString("Anreisezeit", resourceCulture);
            }
        }
        
        public static string AnRezeptionZahlen {
            get {
                return ResourceManager.GetString("AnRezeptionZahlen", resourceCulture);
            }
        }
        
        public static string Antworten {
            get {
                return ResourceManager.GetString("Antworten", resourceCulture);
            }
        }
        
        public static string AnzahlGaeste {
            get {
                return ResourceManager.GetString("AnzahlGaeste", resourceCulture);
            }
        }
        
        public static string AutomatischeNachricht {
            get {
                return ResourceManager.GetString("AutomatischeNachricht", resourceCulture);
            }
        }
        
        public static string AutomatischeNachrichtMenu {
            get {
                return ResourceManager.GetString("AutomatischeNachrichtMenu", resourceCulture);
            }
        }
        
        public static string AutomatischeNachrichtTextvorlageFehlt {
            get {
                return ResourceManager.GetString("AutomatischeNachrichtTextvorlageFehlt", resourceCulture);
            }
        }
        
        public static string AutomatischeNachrichtUhrzeit {
            get {
                return ResourceManager.GetString("AutomatischeNachrichtUhrzeit", resourceCulture);
            }
        }
        
        public static string AutomatischeNachrichtZeitpunkt {
            get {
                return ResourceManager.GetString("AutomatischeNachrichtZeitpunkt", resourceCulture);
            }
        }
        
        public static string Bearbeiten {
            get {
                return ResourceManager.GetString("Bearbeiten", resourceCulture);
            }
        }
        
        public static string BeforeArrival {
            get {
                return ResourceManager.GetString("BeforeArrival", resourceCulture);
            }
        }
        
        public static string BeforeDeparture {
            get {
                return ResourceManager.GetString("BeforeDeparture", resourceCulture);
            }
        }
        
        public static string Begleitadresse {
            get {
                return ResourceManager.GetString("Begleitadresse", resourceCulture);
            }
        }
        
        public static string Benutzername {
            get {
                return ResourceManager.GetString("Benutzername", resourceCulture);
            }
        }
        
        public static string Betrag {
            get {
                return ResourceManager.GetString("Betrag", resourceCulture);
            }
        }
        
        public static string BetreffText {
            get {
                return ResourceManager.GetString("BetreffText", resourceCulture);
            }
        }
        
        public static string Bezahlt {
            get {
                return ResourceManager.GetString("Bezahlt", resourceCulture);
            }
        }
        
        public static string Bezeichnung {
            get {
                return ResourceManager.GetString("Bezeichnung", resourceCulture);
            }
        }
        
        public static string Bild {
            get {
                return ResourceManager.GetString("Bild", resourceCulture);
            }
        }
        
        public static string BildAbmessungen {
            get {
                return ResourceManager.GetString("BildAbmessungen", resourceCulture);
            }
        }
        
        public static string Bilder {
            get {
                return ResourceManager.GetString("Bilder", resourceCulture);
            }
        }
        
        public static string BildHinweis {
            get {
                return ResourceManager.GetString("BildHinweis", resourceCulture);
            }
        }
        
        public static string BisUhrzeit {
            get {
                return ResourceManager.GetString("BisUhrzeit", resourceCulture);
            }
        }
        
        public static string Breite {
            get {
                return ResourceManager.GetString("Breite", resourceCulture);
            }
        }
        
        public static string Briefanrede {
            get {
                return ResourceManager.GetString("Briefanrede", resourceCulture);
            }
        }
        
        public static string ButtonGaestedatenAusblenden {
            get {
                return ResourceManager.GetString("ButtonGaestedatenAusblenden", resourceCulture);
            }
        }
        
        public static string ButtonGaesteInformationAusblenden {
            get {
                return ResourceManager.GetString("ButtonGaesteInformationAusblenden", resourceCulture);
            }
        }
        
        public static string ButtonHotelInformationAusblenden {
            get {
                return ResourceManager.GetString("ButtonHotelInformationAusblenden", resourceCulture);
            }
        }
        
        public static string ButtonRechnungAusblenden {
            get {
                return ResourceManager.GetString("ButtonRechnungAusblenden", resourceCulture);
            }
        }
        
        public static string ChatDeaktivieren {
            get {
                return ResourceManager.GetString("ChatDeaktivieren", resourceCulture);
            }
        }
        
        public static string ChatFuerGastDeaktivieren {
            get {
                return ResourceManager.GetString("ChatFuerGastDeaktivieren", resourceCulture);
            }
        }
        
        public static string ChatLink {
            get {
                return ResourceManager.GetString("ChatLink", resourceCulture);
            }
        }
        
        public static string ChatName {
            get {
                return ResourceManager.GetString("ChatName", resourceCulture);
            }
        }
        
        public static string Concardis {
            get {
                return ResourceManager.GetString("Concardis", resourceCulture);
            }
        }
        
        public static string ConcardisAktiv {
            get {
                return ResourceManager.GetString("ConcardisAktiv", resourceCulture);
            }
        }
        
        public static string ConcardisApiKey {
            get {
                return ResourceManager.GetString("ConcardisApiKey", resourceCulture);
            }
        }
        
        public static string ConcardisMerchantId {
            get {
                return ResourceManager.GetString("ConcardisMerchantId", resourceCulture);
            }
        }
        
        public static string DatenLaden {
            get {
                return ResourceManager.GetString("DatenLaden", resourceCulture);
            }
        }
        
        public static string DatenSenden {
            get {
                return ResourceManager.GetString("DatenSenden", resourceCulture);
            }
        }
        
        public static string Datentyp {
            get {
                return ResourceManager.GetString("Datentyp", resourceCulture);
            }
        }
        
        public static string DatenUebermittelt {
            get {
                return ResourceManager.GetString("DatenUebermittelt", resourceCulture);
            }
        }
        
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        public static string Deutsch {
            get {
                return ResourceManager.GetString("Deutsch", resourceCulture);
            }
        }
        
        public static string Direktchat {
            get {
                return ResourceManager.GetString("Direktchat", resourceCulture);
            }
        }
        
        public static string Einchecken {
            get {
                return ResourceManager.GetString("Einchecken", resourceCulture);
            }
        }
        
        public static string Eingecheckt {
            get {
                return ResourceManager.GetString("Eingecheckt", resourceCulture);
            }
        }
        
        public static string Einstellungen {
            get {
                return ResourceManager.GetString("Einstellungen", resourceCulture);
            }
        }
        
        public static string Email {
            get {
                return ResourceManager.GetString("Email", resourceCulture);
            }
        }
        
        public static string Emailadresse {
            get {
                return ResourceManager.GetString("Emailadresse", resourceCulture);
            }
        }
        
        public static string EmailErneutSenden {
            get {
                return ResourceManager.GetString("EmailErneutSenden", resourceCulture);
            }
        }
        
        public static string EmailNurAnGastkonto2 {
            get {
                return ResourceManager.GetString("EmailNurAnGastkonto2", resourceCulture);
            }
        }
        
        public static string EmailVorlageChat {
            get {
                return ResourceManager.GetString("EmailVorlageChat", resourceCulture);
            }
        }
        
        public static string EmailVorlageEinladung {
            get {
                return ResourceManager.GetString("EmailVorlageEinladung", resourceCulture);
            }
        }
        
        public static string Englisch {
            get {
                return ResourceManager.GetString("Englisch", resourceCulture);
            }
        }
        
        public static string EnglischAnzeigen {
            get {
                return ResourceManager.GetString("EnglischAnzeigen", resourceCulture);
            }
        }
        
        public static string Erwachsene {
            get {
                return ResourceManager.GetString("Erwachsene", resourceCulture);
            }
        }
        
        public static string Etage {
            get {
                return ResourceManager.GetString("Etage", resourceCulture);
            }
        }
        
        public static string FehlerCheckin {
            get {
                return ResourceManager.GetString("FehlerCheckin", resourceCulture);
            }
        }
        
        public static string Firma {
            get {
                return ResourceManager.GetString("Firma", resourceCulture);
            }
        }
        
        public static string FrageCheckin {
            get {
                return ResourceManager.GetString("FrageCheckin", resourceCulture);
            }
        }
        
        public static string FrageCheckinMeldeschein {
            get {
                return ResourceManager.GetString("FrageCheckinMeldeschein", resourceCulture);
            }
        }
        
        public static string FrageCheckinRueckgaengig {
            get {
                return ResourceManager.GetString("FrageCheckinRueckgaengig", resourceCulture);
            }
        }
        
        public static string FrageCheckout {
            get {
                return ResourceManager.GetString("FrageCheckout", resourceCulture);
            }
        }
        
        public static string Fuer {
            get {
                return ResourceManager.GetString("Fuer", resourceCulture);
            }
        }
        
        public static string Gaeste {
            get {
                return ResourceManager.GetString("Gaeste", resourceCulture);
            }
        }
        
        public static string Gaestedaten {
            get {
                return ResourceManager.GetString("Gaestedaten", resourceCulture);
            }
        }
        
        public static string GaestedatenInformation {
            get {
                return ResourceManager.GetString("GaestedatenInformation", resourceCulture);
            }
        }
        
        public static string GaesteGuide {
            get {
                return ResourceManager.GetString("GaesteGuide", resourceCulture);
            }
        }
        
        public static string GaesteGuideGaestedaten {
            get {
                return ResourceManager.GetString("GaesteGuideGaestedaten", resourceCulture);
            }
        }
        
        public static string GaesteGuideHome {
            get {
                return ResourceManager.GetString("GaesteGuideHome", resourceCulture);
            }
        }
        
        public static string GaesteGuideRechnung {
            get {
                return ResourceManager.GetString("GaesteGuideRechnung", resourceCulture);
            }
        }
        
        public static string Gaestemappe {
            get {
                return ResourceManager.GetString("Gaestemappe", resourceCulture);
            }
        }
        
        public static string GaestemappeLink {
            get {
                return ResourceManager.GetString("GaestemappeLink", resourceCulture);
            }
        }
        
        public static string Gastdaten {
            get {
                return ResourceManager.GetString("Gastdaten", resourceCulture);
            }
        }
        
        public static string GastdatenPflichtFuerCheckin {
            get {
                return ResourceManager.GetString("GastdatenPflichtFuerCheckin", resourceCulture);
            }
        }
        
        public static string Gesamt {
            get {
                return ResourceManager.GetString("Gesamt", resourceCulture);
            }
        }
        
        public static string Gesamtpreis {
            get {
                return ResourceManager.GetString("Gesamtpreis", resourceCulture);
            }
        }
        
        public static string GleichWieReservierungsadresse {
            get {
                return ResourceManager.GetString("GleichWieReservierungsadresse", resourceCulture);
            }
        }
        
        public static string Hauptadresse {
            get {
                return ResourceManager.GetString("Hauptadresse", resourceCulture);
            }
        }
        
        public static string Hausinformationen {
            get {
                return ResourceManager.GetString("Hausinformationen", resourceCulture);
            }
        }
        
        public static string HausZimmer {
            get {
                return ResourceManager.GetString("HausZimmer", resourceCulture);
            }
        }
        
        public static string Heute {
            get {
                return ResourceManager.GetString("Heute", resourceCulture);
            }
        }
        
        public static string Highlight {
            get {
                return ResourceManager.GetString("Highlight", resourceCulture);
            }
        }
        
        public static string Highlights {
            get {
                return ResourceManager.GetString("Highlights", resourceCulture);
            }
        }
        
        public static string HilfeAdressfelder {
            get {
                return ResourceManager.GetString("HilfeAdressfelder", resourceCulture);
            }
        }
        
        public static string HilfeAutoNachrichtTabelle {
            get {
                return ResourceManager.GetString("HilfeAutoNachrichtTabelle", resourceCulture);
            }
        }
        
        public static string HilfeBezeichnung {
            get {
                return ResourceManager.GetString("HilfeBezeichnung", resourceCulture);
            }
        }
        
        public static string HilfeChatNachrichtTabelle {
            get {
                return ResourceManager.GetString("HilfeChatNachrichtTabelle", resourceCulture);
            }
        }
        
        public static string HilfeEmailVorlageChat {
            get {
                return ResourceManager.GetString("HilfeEmailVorlageChat", resourceCulture);
            }
        }
        
        public static string HilfeEmailVorlageLink {
            get {
                return ResourceManager.GetString("HilfeEmailVorlageLink", resourceCulture);
            }
        }
        
        public static string HilfeFragenMeldescheinDetail {
            get {
                return ResourceManager.GetString("HilfeFragenMeldescheinDetail", resourceCulture);
            }
        }
        
        public static string HilfeFragenMeldescheinTabelle {
            get {
                return ResourceManager.GetString("HilfeFragenMeldescheinTabelle", resourceCulture);
            }
        }
        
        public static string HilfeGaesteGuide {
            get {
                return ResourceManager.GetString("HilfeGaesteGuide", resourceCulture);
            }
        }
        
        public static string HilfeGaestemappeTabelle {
            get {
                return ResourceManager.GetString("HilfeGaestemappeTabelle", resourceCulture);
            }
        }
        
        public static string HilfeGaestemappeText {
            get {
                return ResourceManager.GetString("HilfeGaestemappeText", resourceCulture);
            }
        }
        
        public static string HilfeGaestemappeWidget {
            get {
                return ResourceManager.GetString("HilfeGaestemappeWidget", resourceCulture);
            }
        }
        
        public static string HilfeHotel {
            get {
                return ResourceManager.GetString("HilfeHotel", resourceCulture);
            }
        }
        
        public static string HilfeHotelBilder {
            get {
                return ResourceManager.GetString("HilfeHotelBilder", resourceCulture);
            }
        }
        
        public static string HilfeHoteldatenBild {
            get {
                return ResourceManager.GetString("HilfeHoteldatenBild", resourceCulture);
            }
        }
        
        public static string HilfeHoteldatenGPS {
            get {
                return ResourceManager.GetString("HilfeHoteldatenGPS", resourceCulture);
            }
        }
        
        public static string HilfeHoteldatenLinkChat {
            get {
                return ResourceManager.GetString("HilfeHoteldatenLinkChat", resourceCulture);
            }
        }
        
        public static string HilfeHoteldatenLinkGaestemappe {
            get {
                return ResourceManager.GetString("HilfeHoteldatenLinkGaestemappe", resourceCulture);
            }
        }
        
        public static string HilfeHoteldatenLogo {
            get {
                return ResourceManager.GetString("HilfeHoteldatenLogo", resourceCulture);
            }
        }
        
        public static string HilfeHotelText {
            get {
                return ResourceManager.GetString("HilfeHotelText", resourceCulture);
            }
        }
        
        public static string HilfePlatzhalter {
            get {
                return ResourceManager.GetString("HilfePlatzhalter", resourceCulture);
            }
        }
        
        public static string HilfeSprache {
            get {
                return ResourceManager.GetString("HilfeSprache", resourceCulture);
            }
        }
        
        public static string HilfeTitel {
            get {
                return ResourceManager.GetString("HilfeTitel", resourceCulture);
            }
        }
        
        public static string HilfeWidget {
            get {
                return ResourceManager.GetString("HilfeWidget", resourceCulture);
            }
        }
        
        public static string Hinweis {
            get {
                return ResourceManager.GetString("Hinweis", resourceCulture);
            }
        }
        
        public static string Hobex {
            get {
                return ResourceManager.GetString("Hobex", resourceCulture);
            }
        }
        
        public static string Hoehe {
            get {
                return ResourceManager.GetString("Hoehe", resourceCulture);
            }
        }
        
        public static string Home {
            get {
                return ResourceManager.GetString("Home", resourceCulture);
            }
        }
        
        public static string Hoteldaten {
            get {
                return ResourceManager.GetString("Hoteldaten", resourceCulture);
            }
        }
        
        public static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        public static string HtmlEditor {
            get {
                return ResourceManager.GetString("HtmlEditor", resourceCulture);
            }
        }
        
        public static string IchBinDa {
            get {
                return ResourceManager.GetString("IchBinDa", resourceCulture);
            }
        }
        
        public static string IchReiseAb {
            get {
                return ResourceManager.GetString("IchReiseAb", resourceCulture);
            }
        }
        
        public static string Impressum {
            get {
                return ResourceManager.GetString("Impressum", resourceCulture);
            }
        }
        
        public static string InformationenHotel {
            get {
                return ResourceManager.GetString("InformationenHotel", resourceCulture);
            }
        }
        
        public static string InklMwst {
            get {
                return ResourceManager.GetString("InklMwst", resourceCulture);
            }
        }
        
        public static string Ja {
            get {
                return ResourceManager.GetString("Ja", resourceCulture);
            }
        }
        
        public static string Kategorie {
            get {
                return ResourceManager.GetString("Kategorie", resourceCulture);
            }
        }
        
        public static string KeinCheckInMoeglich {
            get {
                return ResourceManager.GetString("KeinCheckInMoeglich", resourceCulture);
            }
        }
        
        public static string KeinCheckOutMitOffenemSaldoMoeglich {
            get {
                return ResourceManager.GetString("KeinCheckOutMitOffenemSaldoMoeglich", resourceCulture);
            }
        }
        
        public static string KeinCheckOutMoeglich {
            get {
                return ResourceManager.GetString("KeinCheckOutMoeglich", resourceCulture);
            }
        }
        
        public static string Keine {
            get {
                return ResourceManager.GetString("Keine", resourceCulture);
            }
        }
        
        public static string KeineAdresse {
            get {
                return ResourceManager.GetString("KeineAdresse", resourceCulture);
            }
        }
        
        public static string KeineNachrichtVorhanden {
            get {
                return ResourceManager.GetString("KeineNachrichtVorhanden", resourceCulture);
            }
        }
        
        public static string Kinder {
            get {
                return ResourceManager.GetString("Kinder", resourceCulture);
            }
        }
        
        public static string Kiosk {
            get {
                return ResourceManager.GetString("Kiosk", resourceCulture);
            }
        }
        
        public static string Kontakt {
            get {
                return ResourceManager.GetString("Kontakt", resourceCulture);
            }
        }
        
        public static string Land {
            get {
                return ResourceManager.GetString("Land", resourceCulture);
            }
        }
        
        public static string Leistung {
            get {
                return ResourceManager.GetString("Leistung", resourceCulture);
            }
        }
        
        public static string Link {
            get {
                return ResourceManager.GetString("Link", resourceCulture);
            }
        }
        
        public static string LinkKopieren {
            get {
                return ResourceManager.GetString("LinkKopieren", resourceCulture);
            }
        }
        
        public static string LinkText {
            get {
                return ResourceManager.GetString("LinkText", resourceCulture);
            }
        }
        
        public static string LinkZurApp {
            get {
                return ResourceManager.GetString("LinkZurApp", resourceCulture);
            }
        }
        
        public static string Lizenzen {
            get {
                return ResourceManager.GetString("Lizenzen", resourceCulture);
            }
        }
        
        public static string Loeschen {
            get {
                return ResourceManager.GetString("Loeschen", resourceCulture);
            }
        }
        
        public static string LoeschenFrage {
            get {
                return ResourceManager.GetString("LoeschenFrage", resourceCulture);
            }
        }
        
        public static string Logo {
            get {
                return ResourceManager.GetString("Logo", resourceCulture);
            }
        }
        
        public static string MailEditor {
            get {
                return ResourceManager.GetString("MailEditor", resourceCulture);
            }
        }
        
        public static string MappingZahlarten {
            get {
                return ResourceManager.GetString("MappingZahlarten", resourceCulture);
            }
        }
        
        public static string MeldescheinAusgefuellt {
            get {
                return ResourceManager.GetString("MeldescheinAusgefuellt", resourceCulture);
            }
        }
        
        public static string Mitreisende {
            get {
                return ResourceManager.GetString("Mitreisende", resourceCulture);
            }
        }
        
        public static string Mitreisender {
            get {
                return ResourceManager.GetString("Mitreisender", resourceCulture);
            }
        }
        
        public static string Nachname {
            get {
                return ResourceManager.GetString("Nachname", resourceCulture);
            }
        }
        
        public static string Naechte {
            get {
                return ResourceManager.GetString("Naechte", resourceCulture);
            }
        }
        
        public static string Neu {
            get {
                return ResourceManager.GetString("Neu", resourceCulture);
            }
        }
        
        public static string NeueAdresse {
            get {
                return ResourceManager.GetString("NeueAdresse", resourceCulture);
            }
        }
        
        public static string NeueNachrichten {
            get {
                return ResourceManager.GetString("NeueNachrichten", resourceCulture);
            }
        }
        
        public static string NeuerAccount {
            get {
                return ResourceManager.GetString("NeuerAccount", resourceCulture);
            }
        }
        
        public static string OffeneBetraege {
            get {
                return ResourceManager.GetString("OffeneBetraege", resourceCulture);
            }
        }
        
        public static string OffeneLeistungen {
            get {
                return ResourceManager.GetString("OffeneLeistungen", resourceCulture);
            }
        }
        
        public static string OffenerBetrag {
            get {
                return ResourceManager.GetString("OffenerBetrag", resourceCulture);
            }
        }
        
        public static string OnlineBereich {
            get {
                return ResourceManager.GetString("OnlineBereich", resourceCulture);
            }
        }
        
        public static string OnlineBereichLink {
            get {
                return ResourceManager.GetString("OnlineBereichLink", resourceCulture);
            }
        }
        
        public static string Ort {
            get {
                return ResourceManager.GetString("Ort", resourceCulture);
            }
        }
        
        public static string Passwort {
            get {
                return ResourceManager.GetString("Passwort", resourceCulture);
            }
        }
        
        public static string PasswortBestaetigen {
            get {
                return ResourceManager.GetString("PasswortBestaetigen", resourceCulture);
            }
        }
        
        public static string PersoenlicheDaten {
            get {
                return ResourceManager.GetString("PersoenlicheDaten", resourceCulture);
            }
        }
        
        public static string Pflichtfeld {
            get {
                return ResourceManager.GetString("Pflichtfeld", resourceCulture);
            }
        }
        
        public static string PflichtfelderAusfuellen {
            get {
                return ResourceManager.GetString("PflichtfelderAusfuellen", resourceCulture);
            }
        }
        
        public static string PflichtfelderInformation {
            get {
                return ResourceManager.GetString("PflichtfelderInformation", resourceCulture);
            }
        }
        
        public static string Platzhalter {
            get {
                return ResourceManager.GetString("Platzhalter", resourceCulture);
            }
        }
        
        public static string Plz {
            get {
                return ResourceManager.GetString("Plz", resourceCulture);
            }
        }
        
        public static string QrCodeCheckin {
            get {
                return ResourceManager.GetString("QrCodeCheckin", resourceCulture);
            }
        }
        
        public static string Rechnung {
            get {
                return ResourceManager.GetString("Rechnung", resourceCulture);
            }
        }
        
        public static string RechnungAufteilen {
            get {
                return ResourceManager.GetString("RechnungAufteilen", resourceCulture);
            }
        }
        
        public static string Rechnungen {
            get {
                return ResourceManager.GetString("Rechnungen", resourceCulture);
            }
        }
        
        public static string RechnungInformation {
            get {
                return ResourceManager.GetString("RechnungInformation", resourceCulture);
            }
        }
        
        public static string Rechnungsadresse {
            get {
                return ResourceManager.GetString("Rechnungsadresse", resourceCulture);
            }
        }
        
        public static string Rechnungsdaten {
            get {
                return ResourceManager.GetString("Rechnungsdaten", resourceCulture);
            }
        }
        
        public static string Rechnungsempfaenger {
            get {
                return ResourceManager.GetString("Rechnungsempfaenger", resourceCulture);
            }
        }
        
        public static string RechnungSplittenMoeglich {
            get {
                return ResourceManager.GetString("RechnungSplittenMoeglich", resourceCulture);
            }
        }
        
        public static string Registrieren {
            get {
                return ResourceManager.GetString("Registrieren", resourceCulture);
            }
        }
        
        public static string ReservierungenAlle {
            get {
                return ResourceManager.GetString("ReservierungenAlle", resourceCulture);
            }
        }
        
        public static string ReservierungenGelesen {
            get {
                return ResourceManager.GetString("ReservierungenGelesen", resourceCulture);
            }
        }
        
        public static string ReservierungenImHaus {
            get {
                return ResourceManager.GetString("ReservierungenImHaus", resourceCulture);
            }
        }
        
        public static string ReservierungenUngelesen {
            get {
                return ResourceManager.GetString("ReservierungenUngelesen", resourceCulture);
            }
        }
        
        public static string ReservierungenZukunft {
            get {
                return ResourceManager.GetString("ReservierungenZukunft", resourceCulture);
            }
        }
        
        public static string ReservierungNichtGefunden {
            get {
                return ResourceManager.GetString("ReservierungNichtGefunden", resourceCulture);
            }
        }
        
        public static string Reservierungsnr {
            get {
                return ResourceManager.GetString("Reservierungsnr", resourceCulture);
            }
        }
        
        public static string ResNr {
            get {
                return ResourceManager.GetString("ResNr", resourceCulture);
            }
        }
        
        public static string Rueckgaengig {
            get {
                return ResourceManager.GetString("Rueckgaengig", resourceCulture);
            }
        }
        
        public static string Senden {
            get {
                return ResourceManager.GetString("Senden", resourceCulture);
            }
        }
        
        public static string Sichtbar {
            get {
                return ResourceManager.GetString("Sichtbar", resourceCulture);
            }
        }
        
        public static string Six {
            get {
                return ResourceManager.GetString("Six", resourceCulture);
            }
        }
        
        public static string SixAktiv {
            get {
                return ResourceManager.GetString("SixAktiv", resourceCulture);
            }
        }
        
        public static string SixCustomerId {
            get {
                return ResourceManager.GetString("SixCustomerId", resourceCulture);
            }
        }
        
        public static string SixPassword {
            get {
                return ResourceManager.GetString("SixPassword", resourceCulture);
            }
        }
        
        public static string SixTerminalId {
            get {
                return ResourceManager.GetString("SixTerminalId", resourceCulture);
            }
        }
        
        public static string SixUsername {
            get {
                return ResourceManager.GetString("SixUsername", resourceCulture);
            }
        }
        
        public static string Sortierung {
            get {
                return ResourceManager.GetString("Sortierung", resourceCulture);
            }
        }
        
        public static string Speichern {
            get {
                return ResourceManager.GetString("Speichern", resourceCulture);
            }
        }
        
        public static string SpeichernErfolgreich {
            get {
                return ResourceManager.GetString("SpeichernErfolgreich", resourceCulture);
            }
        }
        
        public static string SpeichernFehler {
            get {
                return ResourceManager.GetString("SpeichernFehler", resourceCulture);
            }
        }
        
        public static string SpeichernZurueck {
            get {
                return ResourceManager.GetString("SpeichernZurueck", resourceCulture);
            }
        }
        
        public static string Sprachauswahl {
            get {
                return ResourceManager.GetString("Sprachauswahl", resourceCulture);
            }
        }
        
        public static string Stornofrist {
            get {
                return ResourceManager.GetString("Stornofrist", resourceCulture);
            }
        }
        
        public static string Strasse {
            get {
                return ResourceManager.GetString("Strasse", resourceCulture);
            }
        }
        
        public static string Suchen {
            get {
                return ResourceManager.GetString("Suchen", resourceCulture);
            }
        }
        
        public static string T0800 {
            get {
                return ResourceManager.GetString("T0800", resourceCulture);
            }
        }
        
        public static string T0830 {
            get {
                return ResourceManager.GetString("T0830", resourceCulture);
            }
        }
        
        public static string T0900 {
            get {
                return ResourceManager.GetString("T0900", resourceCulture);
            }
        }
        
        public static string T0930 {
            get {
                return ResourceManager.GetString("T0930", resourceCulture);
            }
        }
        
        public static string T1000 {
            get {
                return ResourceManager.GetString("T1000", resourceCulture);
            }
        }
        
        public static string T1030 {
            get {
                return ResourceManager.GetString("T1030", resourceCulture);
            }
        }
        
        public static string T1100 {
            get {
                return ResourceManager.GetString("T1100", resourceCulture);
            }
        }
        
        public static string T1130 {
            get {
                return ResourceManager.GetString("T1130", resourceCulture);
            }
        }
        
        public static string T1200 {
            get {
                return ResourceManager.GetString("T1200", resourceCulture);
            }
        }
        
        public static string T1230 {
            get {
                return ResourceManager.GetString("T1230", resourceCulture);
            }
        }
        
        public static string T1300 {
            get {
                return ResourceManager.GetString("T1300", resourceCulture);
            }
        }
        
        public static string T1330 {
            get {
                return ResourceManager.GetString("T1330", resourceCulture);
            }
        }
        
        public static string T1400 {
            get {
                return ResourceManager.GetString("T1400", resourceCulture);
            }
        }
        
        public static string T1430 {
            get {
                return ResourceManager.GetString("T1430", resourceCulture);
            }
        }
        
        public static string T1500 {
            get {
                return ResourceManager.GetString("T1500", resourceCulture);
            }
        }
        
        public static string T1530 {
            get {
                return ResourceManager.GetString("T1530", resourceCulture);
            }
        }
        
        public static string T1600 {
            get {
                return ResourceManager.GetString("T1600", resourceCulture);
            }
        }
        
        public static string T1630 {
            get {
                return ResourceManager.GetString("T1630", resourceCulture);
            }
        }
        
        public static string T1700 {
            get {
                return ResourceManager.GetString("T1700", resourceCulture);
            }
        }
        
        public static string T1730 {
            get {
                return ResourceManager.GetString("T1730", resourceCulture);
            }
        }
        
        public static string T1800 {
            get {
                return ResourceManager.GetString("T1800", resourceCulture);
            }
        }
        
        public static string TageZurAnreise {
            get {
                return ResourceManager.GetString("TageZurAnreise", resourceCulture);
            }
        }
        
        public static string Telefon {
            get {
                return ResourceManager.GetString("Telefon", resourceCulture);
            }
        }
        
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        public static string TextMeldeschein {
            get {
                return ResourceManager.GetString("TextMeldeschein", resourceCulture);
            }
        }
        
        public static string TextTemplate {
            get {
                return ResourceManager.GetString("TextTemplate", resourceCulture);
            }
        }
        
        public static string Textvorlage {
            get {
                return ResourceManager.GetString("Textvorlage", resourceCulture);
            }
        }
        
        public static string TextvorlageMenu {
            get {
                return ResourceManager.GetString("TextvorlageMenu", resourceCulture);
            }
        }
        
        public static string Titel {
            get {
                return ResourceManager.GetString("Titel", resourceCulture);
            }
        }
        
        public static string Typ {
            get {
                return ResourceManager.GetString("Typ", resourceCulture);
            }
        }
        
        public static string Uebersicht {
            get {
                return ResourceManager.GetString("Uebersicht", resourceCulture);
            }
        }
        
        public static string Unterschrift {
            get {
                return ResourceManager.GetString("Unterschrift", resourceCulture);
            }
        }
        
        public static string Versandart {
            get {
                return ResourceManager.GetString("Versandart", resourceCulture);
            }
        }
        
        public static string VorhandeneAdresse {
            get {
                return ResourceManager.GetString("VorhandeneAdresse", resourceCulture);
            }
        }
        
        public static string Vorname {
            get {
                return ResourceManager.GetString("Vorname", resourceCulture);
            }
        }
        
        public static string Vorschau {
            get {
                return ResourceManager.GetString("Vorschau", resourceCulture);
            }
        }
        
        public static string Waehrung {
            get {
                return ResourceManager.GetString("Waehrung", resourceCulture);
            }
        }
        
        public static string WeitereEinstellungen {
            get {
                return ResourceManager.GetString("WeitereEinstellungen", resourceCulture);
            }
        }
        
        public static string WeitereFragenMeldeschein {
            get {
                return ResourceManager.GetString("WeitereFragenMeldeschein", resourceCulture);
            }
        }
        
        public static string WeitereFragenTyp {
            get {
                return ResourceManager.GetString("WeitereFragenTyp", resourceCulture);
            }
        }
        
        public static string WeitereFragenTypCheckbox {
            get {
                return ResourceManager.GetString("WeitereFragenTypCheckbox", resourceCulture);
            }
        }
        
        public static string WeitereFragenTypText {
            get {
                return ResourceManager.GetString("WeitereFragenTypText", resourceCulture);
            }
        }
        
        public static string WeitereFragenTypTime {
            get {
                return ResourceManager.GetString("WeitereFragenTypTime", resourceCulture);
            }
        }
        
        public static string WeiterZuRechnungsadressen {
            get {
                return ResourceManager.GetString("WeiterZuRechnungsadressen", resourceCulture);
            }
        }
        
        public static string WeiterZurZahlungsart {
            get {
                return ResourceManager.GetString("WeiterZurZahlungsart", resourceCulture);
            }
        }
        
        public static string Widget {
            get {
                return ResourceManager.GetString("Widget", resourceCulture);
            }
        }
        
        public static string Zahlung {
            get {
                return ResourceManager.GetString("Zahlung", resourceCulture);
            }
        }
        
        public static string ZahlungErfolgreich {
            get {
                return ResourceManager.GetString("ZahlungErfolgreich", resourceCulture);
            }
        }
        
        public static string ZahlungFehler {
            get {
                return ResourceManager.GetString("ZahlungFehler", resourceCulture);
            }
        }
        
        public static string Zahlungsanbieter {
            get {
                return ResourceManager.GetString("Zahlungsanbieter", resourceCulture);
            }
        }
        
        public static string Zimmer {
            get {
                return ResourceManager.GetString("Zimmer", resourceCulture);
            }
        }
        
        public static string Zimmerschluessel {
            get {
                return ResourceManager.GetString("Zimmerschluessel", resourceCulture);
            }
        }
        
        public static string ZurUebersicht {
            get {
                return ResourceManager.GetString("ZurUebersicht", resourceCulture);
            }
        }
        
        public static string Zurueck {
            get {
                return ResourceManager.GetString("Zurueck", resourceCulture);
            }
        }
        
        public static string ZurueckListe {
            get {
                return ResourceManager.GetString("ZurueckListe", resourceCulture);
            }
        }
        
        public static string Zuruecksetzen {
            get {
                return ResourceManager.GetString("Zuruecksetzen", resourceCulture);
            }
        }
    }
}
