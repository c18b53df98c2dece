#pragma warning disable 1591

namespace BrideRel
{
	// Helper class to generate resource IDs for this assembly.
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues()
		{
			global::Gcm.Client.Resource.String.library_name = global::BrideRel.Resource.String.library_name;
		}
		
		public partial class Attribute
		{
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public partial class Color
		{
			
			// aapt resource value: 0x7f060002
			public const int header_bg_color = 2131099650;
			
			// aapt resource value: 0x7f060004
			public const int header_text_color = 2131099652;
			
			// aapt resource value: 0x7f060000
			public const int highlight_color = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int main_bg_color = 2131099649;
			
			// aapt resource value: 0x7f060003
			public const int nav_text_color = 2131099651;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public partial class Dimension
		{
			
			// aapt resource value: 0x7f070000
			public const int activity_horizontal_margin = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int activity_vertical_margin = 2131165185;
			
			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension()
			{
			}
		}
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7f020000
			public const int add = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int arrow_right = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int badge = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int cancel = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int check = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int SOLROTIA = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int solrotia_title = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int edittext_bg = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int gear = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int iossplash = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int maps = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int minus = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int newdeals = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int newdetails = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int refresh = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int summary_back = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int web = 2130837520;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7f090021
			public const int NoDealsLayout = 2131296289;
			
			// aapt resource value: 0x7f090000
			public const int backButton = 2131296256;
			
			// aapt resource value: 0x7f090024
			public const int btnNewDealsAvialable = 2131296292;
			
			// aapt resource value: 0x7f09000d
			public const int btnSave = 2131296269;
			
			// aapt resource value: 0x7f090012
			public const int btnZipCodeList = 2131296274;
			
			// aapt resource value: 0x7f090016
			public const int checkBoxOverAge = 2131296278;
			
			// aapt resource value: 0x7f090011
			public const int checkBoxUseCurrentLoc = 2131296273;
			
			// aapt resource value: 0x7f090001
			public const int solrotiaTitle = 2131296257;
			
			// aapt resource value: 0x7f090022
			public const int emptyList = 2131296290;
			
			// aapt resource value: 0x7f090023
			public const int emptyListMore = 2131296291;
			
			// aapt resource value: 0x7f09002b
			public const int imageButton1 = 2131296299;
			
			// aapt resource value: 0x7f090006
			public const int imageButtonMaps = 2131296262;
			
			// aapt resource value: 0x7f090018
			public const int imageButtonSaveZips = 2131296280;
			
			// aapt resource value: 0x7f090005
			public const int imageButtonWebsite = 2131296261;
			
			// aapt resource value: 0x7f09001c
			public const int imageView1 = 2131296284;
			
			// aapt resource value: 0x7f09002f
			public const int imgbtn = 2131296303;
			
			// aapt resource value: 0x7f09001a
			public const int imgbtnAdd = 2131296282;
			
			// aapt resource value: 0x7f09000c
			public const int linearLayout = 2131296268;
			
			// aapt resource value: 0x7f090025
			public const int linearLayout2 = 2131296293;
			
			// aapt resource value: 0x7f090020
			public const int listViewDeals = 2131296288;
			
			// aapt resource value: 0x7f09001b
			public const int listViewZips = 2131296283;
			
			// aapt resource value: 0x7f090002
			public const int logoLargeImage = 2131296258;
			
			// aapt resource value: 0x7f090026
			public const int logoSmallImage = 2131296294;
			
			// aapt resource value: 0x7f09002c
			public const int newDetailsImage = 2131296300;
			
			// aapt resource value: 0x7f09000a
			public const int progressBar = 2131296266;
			
			// aapt resource value: 0x7f09001e
			public const int refreshBadge = 2131296286;
			
			// aapt resource value: 0x7f09001d
			public const int refreshButton = 2131296285;
			
			// aapt resource value: 0x7f09001f
			public const int settingsButton = 2131296287;
			
			// aapt resource value: 0x7f090014
			public const int textView = 2131296276;
			
			// aapt resource value: 0x7f090013
			public const int textView1 = 2131296275;
			
			// aapt resource value: 0x7f09000e
			public const int textView2 = 2131296270;
			
			// aapt resource value: 0x7f09000f
			public const int textView3 = 2131296271;
			
			// aapt resource value: 0x7f090015
			public const int textView5 = 2131296277;
			
			// aapt resource value: 0x7f090010
			public const int textView6 = 2131296272;
			
			// aapt resource value: 0x7f090007
			public const int textViewAddress = 2131296263;
			
			// aapt resource value: 0x7f09002a
			public const int textViewExpirationTime = 2131296298;
			
			// aapt resource value: 0x7f09000b
			public const int textViewLoadingMessage = 2131296267;
			
			// aapt resource value: 0x7f090004
			public const int textViewMessage = 2131296260;
			
			// aapt resource value: 0x7f090003
			public const int textViewName = 2131296259;
			
			// aapt resource value: 0x7f090028
			public const int textViewSummaryLocation = 2131296296;
			
			// aapt resource value: 0x7f090029
			public const int textViewSummaryMessage = 2131296297;
			
			// aapt resource value: 0x7f090027
			public const int textViewSummaryTitle = 2131296295;
			
			// aapt resource value: 0x7f090009
			public const int textViewTimer = 2131296265;
			
			// aapt resource value: 0x7f090008
			public const int textViewTimerText = 2131296264;
			
			// aapt resource value: 0x7f09002d
			public const int zipOverLayLayout = 2131296301;
			
			// aapt resource value: 0x7f090017
			public const int zipSettingsLayout = 2131296279;
			
			// aapt resource value: 0x7f090019
			public const int zipcodeNewText = 2131296281;
			
			// aapt resource value: 0x7f09002e
			public const int zipcodeText = 2131296302;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7f040000
			public const int activity_detail_layout = 2130968576;
			
			// aapt resource value: 0x7f040001
			public const int activity_loading_deals = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int activity_settings = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int activity_settings_zipcodes = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int activity_splash = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int activity_summary = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int deal_summary_layout = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int zip_overlay_layout = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int zipcode_layout = 2130968584;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public partial class Mipmap
		{
			
			// aapt resource value: 0x7f030000
			public const int ic_stat_notification = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int icon = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int splash = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int zipcodeoverlay = 2130903043;
			
			static Mipmap()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap()
			{
			}
		}
		
		public partial class String
		{
			
			// aapt resource value: 0x7f050001
			public const int app_name = 2131034113;
			
			// aapt resource value: 0x7f050008
			public const int gcm_registration_endpoint = 2131034120;
			
			// aapt resource value: 0x7f050009
			public const int gcm_registration_hubname = 2131034121;
			
			// aapt resource value: 0x7f05000a
			public const int gcm_registration_senderid = 2131034122;
			
			// aapt resource value: 0x7f050003
			public const int http_get_deals = 2131034115;
			
			// aapt resource value: 0x7f050004
			public const int http_get_details = 2131034116;
			
			// aapt resource value: 0x7f050005
			public const int http_get_subId = 2131034117;
			
			// aapt resource value: 0x7f050000
			public const int library_name = 2131034112;
			
			// aapt resource value: 0x7f05000d
			public const int title_activity_expired_summary_layout = 2131034125;
			
			// aapt resource value: 0x7f05000c
			public const int title_activity_notified_while_running = 2131034124;
			
			// aapt resource value: 0x7f050006
			public const int title_activity_settings_zipcodes = 2131034118;
			
			// aapt resource value: 0x7f050007
			public const int title_activity_splash = 2131034119;
			
			// aapt resource value: 0x7f05000b
			public const int title_activity_webviewer = 2131034123;
			
			// aapt resource value: 0x7f050002
			public const int miberex_id = 2131034114;
			
			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String()
			{
			}
		}
		
		public partial class Style
		{
			
			// aapt resource value: 0x7f080000
			public const int AppTheme = 2131230720;
			
			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style()
			{
			}
		}
	}
}
#pragma warning restore 1591
