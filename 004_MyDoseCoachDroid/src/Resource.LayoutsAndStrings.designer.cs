#pragma warning disable 1591

namespace MyDoseCoach.Droid {
	
	
	public partial class Resource {
		
		public class Integer {
			
			public const int abc_config_activityDefaultDur = 2131427328;
			
			public const int abc_config_activityShortDur = 2131427329;

			public const int app_bar_elevation_anim_duration = 2131427330;

			public const int bottom_sheet_slide_duration = 2131427331;
			
			public const int cancel_button_image_alpha = 2131427332;
			
			public const int config_navAnimTime = 2131427333;
			
			public const int config_tooltipAnimTime = 2131427334;
			
			public const int design_snackbar_text_max_lines = 2131427335;
			
			public const int design_tab_indicator_anim_duration_ms = 2131427336;
			
			public const int google_play_services_version = 2131427337;
			
			public const int hide_password_duration = 2131427338;
			
			public const int mtrl_btn_anim_delay_ms = 2131427339;

			public const int mtrl_btn_anim_duration_ms = 2131427340;

			public const int mtrl_chip_anim_duration = 2131427341;

			public const int mtrl_tab_indicator_anim_duration_ms = 2131427342;

			public const int show_password_duration = 2131427343;

			public const int status_bar_notification_info_maxnum = 2131427344;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public class Interpolator {
			
			///<summary>0x7f0c0000</summary>
			public const int btn_checkbox_checked_mtrl_animation_interpolator_0 = 2131492864;
			
			///<summary>0x7f0c0001</summary>
			public const int btn_checkbox_checked_mtrl_animation_interpolator_1 = 2131492865;
			
			///<summary>0x7f0c0002</summary>
			public const int btn_checkbox_unchecked_mtrl_animation_interpolator_0 = 2131492866;
			
			///<summary>0x7f0c0003</summary>
			public const int btn_checkbox_unchecked_mtrl_animation_interpolator_1 = 2131492867;
			
			///<summary>0x7f0c0004</summary>
			public const int btn_radio_to_off_mtrl_animation_interpolator_0 = 2131492868;
			
			///<summary>0x7f0c0005</summary>
			public const int btn_radio_to_on_mtrl_animation_interpolator_0 = 2131492869;
			
			///<summary>0x7f0c0006</summary>
			public const int fast_out_slow_in = 2131492870;
			
			///<summary>0x7f0c0007</summary>
			public const int mtrl_fast_out_linear_in = 2131492871;
			
			///<summary>0x7f0c0008</summary>
			public const int mtrl_fast_out_slow_in = 2131492872;
			
			///<summary>0x7f0c0009</summary>
			public const int mtrl_linear = 2131492873;
			
			///<summary>0x7f0c000a</summary>
			public const int mtrl_linear_out_slow_in = 2131492874;
			
			static Interpolator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator() {
			}
		}
		
		public class Layout {
			
			///<summary>0x7f0d0000</summary>
			public const int abc_action_bar_title_item = 2131558400;
			
			///<summary>0x7f0d0001</summary>
			public const int abc_action_bar_up_container = 2131558401;
			
			///<summary>0x7f0d0002</summary>
			public const int abc_action_menu_item_layout = 2131558402;
			
			///<summary>0x7f0d0003</summary>
			public const int abc_action_menu_layout = 2131558403;
			
			///<summary>0x7f0d0004</summary>
			public const int abc_action_mode_bar = 2131558404;
			
			///<summary>0x7f0d0005</summary>
			public const int abc_action_mode_close_item_material = 2131558405;
			
			///<summary>0x7f0d0006</summary>
			public const int abc_activity_chooser_view = 2131558406;
			
			///<summary>0x7f0d0007</summary>
			public const int abc_activity_chooser_view_list_item = 2131558407;
			
			///<summary>0x7f0d0008</summary>
			public const int abc_alert_dialog_button_bar_material = 2131558408;
			
			///<summary>0x7f0d0009</summary>
			public const int abc_alert_dialog_material = 2131558409;
			
			///<summary>0x7f0d000a</summary>
			public const int abc_alert_dialog_title_material = 2131558410;
			
			///<summary>0x7f0d000b</summary>
			public const int abc_cascading_menu_item_layout = 2131558411;
			
			///<summary>0x7f0d000c</summary>
			public const int abc_dialog_title_material = 2131558412;
			
			///<summary>0x7f0d000d</summary>
			public const int abc_expanded_menu_layout = 2131558413;
			
			///<summary>0x7f0d000e</summary>
			public const int abc_list_menu_item_checkbox = 2131558414;
			
			///<summary>0x7f0d000f</summary>
			public const int abc_list_menu_item_icon = 2131558415;
			
			///<summary>0x7f0d0010</summary>
			public const int abc_list_menu_item_layout = 2131558416;
			
			///<summary>0x7f0d0011</summary>
			public const int abc_list_menu_item_radio = 2131558417;
			
			///<summary>0x7f0d0012</summary>
			public const int abc_popup_menu_header_item_layout = 2131558418;
			
			///<summary>0x7f0d0013</summary>
			public const int abc_popup_menu_item_layout = 2131558419;
			
			///<summary>0x7f0d0014</summary>
			public const int abc_screen_content_include = 2131558420;
			
			///<summary>0x7f0d0015</summary>
			public const int abc_screen_simple = 2131558421;
			
			///<summary>0x7f0d0016</summary>
			public const int abc_screen_simple_overlay_action_mode = 2131558422;
			
			///<summary>0x7f0d0017</summary>
			public const int abc_screen_toolbar = 2131558423;
			
			///<summary>0x7f0d0018</summary>
			public const int abc_search_dropdown_item_icons_2line = 2131558424;

			///<summary>0x7f0d0019</summary>
			public const int abc_search_view = 2131558425;

			///<summary>0x7f0d001a</summary>
			public const int abc_select_dialog_material = 2131558426;

			///<summary>0x7f0d001b</summary>
			public const int abc_tooltip = 2131558427;

			///<summary>0x7f0d001c</summary>
			public const int BottomTabLayout = 2131558428;

			///<summary>0x7f0d001d</summary>
			public const int browser_actions_context_menu_page = 2131558429;

			///<summary>0x7f0d001e</summary>
			public const int browser_actions_context_menu_row = 2131558430;

			///<summary>0x7f0d001f</summary>
			public const int bugsee_activity_edit_screenshot = 2131558431;
			
			///<summary>0x7f0d0020</summary>
			public const int bugsee_activity_feedback = 2131558432;
			
			///<summary>0x7f0d0021</summary>
			public const int bugsee_dialog_1_button = 2131558433;
			
			///<summary>0x7f0d0022</summary>
			public const int bugsee_dialog_2_buttons = 2131558434;
			
			///<summary>0x7f0d0023</summary>
			public const int bugsee_dialog_send_bundle = 2131558435;
			
			///<summary>0x7f0d0024</summary>
			public const int bugsee_edit_screenshot_action_bar = 2131558436;
			
			///<summary>0x7f0d0025</summary>
			public const int bugsee_feedback_action_bar = 2131558437;
			
			///<summary>0x7f0d0026</summary>
			public const int bugsee_feedback_loading_item = 2131558438;
			
			///<summary>0x7f0d0027</summary>
			public const int bugsee_feedback_message = 2131558439;
			
			///<summary>0x7f0d0028</summary>
			public const int bugsee_fragment_feedback_messages = 2131558440;
			
			///<summary>0x7f0d0029</summary>
			public const int bugsee_fragment_request_email = 2131558441;
			
			///<summary>0x7f0d002a</summary>
			public const int bugsee_issue_types = 2131558442;
			
			///<summary>0x7f0d002b</summary>
			public const int bugsee_standard_dialog = 2131558443;
			
			///<summary>0x7f0d002c</summary>
			public const int custom_dialog = 2131558444;
			
			///<summary>0x7f0d002d</summary>
			public const int design_bottom_navigation_item = 2131558445;
			
			///<summary>0x7f0d002e</summary>
			public const int design_bottom_sheet_dialog = 2131558446;
			
			///<summary>0x7f0d002f</summary>
			public const int design_layout_snackbar = 2131558447;
			
			///<summary>0x7f0d0030</summary>
			public const int design_layout_snackbar_include = 2131558448;
			
			///<summary>0x7f0d0031</summary>
			public const int design_layout_tab_icon = 2131558449;
			
			///<summary>0x7f0d0032</summary>
			public const int design_layout_tab_text = 2131558450;
			
			///<summary>0x7f0d0033</summary>
			public const int design_menu_item_action_area = 2131558451;
			
			///<summary>0x7f0d0034</summary>
			public const int design_navigation_item = 2131558452;
			
			///<summary>0x7f0d0035</summary>
			public const int design_navigation_item_header = 2131558453;
			
			///<summary>0x7f0d0036</summary>
			public const int design_navigation_item_separator = 2131558454;
			
			///<summary>0x7f0d0037</summary>
			public const int design_navigation_item_subheader = 2131558455;
			
			///<summary>0x7f0d0038</summary>
			public const int design_navigation_menu = 2131558456;
			
			///<summary>0x7f0d0039</summary>
			public const int design_navigation_menu_item = 2131558457;
			
			///<summary>0x7f0d003a</summary>
			public const int design_text_input_password_icon = 2131558458;

			///<summary>0x7f0d003b</summary>
			public const int ErrorHandlerLayout = 2131558459;

			///<summary>0x7f0d003c</summary>
			public const int expand_button = 2131558460;

			///<summary>0x7f0d003d</summary>
			public const int FallbackTabbarDoNotUse = 2131558461;

			///<summary>0x7f0d003e</summary>
			public const int FallbackToolbarDoNotUse = 2131558462;

			///<summary>0x7f0d003f</summary>
			public const int fingerprint_dialog_layout = 2131558463;

			///<summary>0x7f0d0040</summary>
			public const int FlyoutContent = 2131558464;

			///<summary>0x7f0d0041</summary>
			public const int image_frame = 2131558465;
			
			///<summary>0x7f0d0042</summary>
			public const int mdtp_date_picker_dialog = 2131558466;
			
			///<summary>0x7f0d0043</summary>
			public const int mdtp_date_picker_dialog_v2 = 2131558467;
			
			///<summary>0x7f0d0044</summary>
			public const int mdtp_date_picker_header_view = 2131558468;
			
			///<summary>0x7f0d0045</summary>
			public const int mdtp_date_picker_header_view_v2 = 2131558469;
			
			///<summary>0x7f0d0046</summary>
			public const int mdtp_date_picker_selected_date = 2131558470;
			
			///<summary>0x7f0d0047</summary>
			public const int mdtp_date_picker_selected_date_v2 = 2131558471;
			
			///<summary>0x7f0d0048</summary>
			public const int mdtp_date_picker_view_animator = 2131558472;
			
			///<summary>0x7f0d0049</summary>
			public const int mdtp_date_picker_view_animator_v2 = 2131558473;
			
			///<summary>0x7f0d004a</summary>
			public const int mdtp_daypicker_group = 2131558474;
			
			///<summary>0x7f0d004b</summary>
			public const int mdtp_done_button = 2131558475;
			
			///<summary>0x7f0d004c</summary>
			public const int mdtp_time_header_label = 2131558476;
			
			///<summary>0x7f0d004d</summary>
			public const int mdtp_time_picker_dialog = 2131558477;
			
			///<summary>0x7f0d004e</summary>
			public const int mdtp_time_picker_dialog_v2 = 2131558478;
			
			///<summary>0x7f0d004f</summary>
			public const int mdtp_time_title_view = 2131558479;
			
			///<summary>0x7f0d0050</summary>
			public const int mdtp_time_title_view_v2 = 2131558480;
			
			///<summary>0x7f0d0051</summary>
			public const int mdtp_year_label_text_view = 2131558481;
			
			///<summary>0x7f0d0052</summary>
			public const int mtrl_layout_snackbar = 2131558482;
			
			///<summary>0x7f0d0053</summary>
			public const int mtrl_layout_snackbar_include = 2131558483;
			
			///<summary>0x7f0d0054</summary>
			public const int notification_action = 2131558484;
			
			///<summary>0x7f0d0055</summary>
			public const int notification_action_tombstone = 2131558485;
			
			///<summary>0x7f0d0056</summary>
			public const int notification_media_action = 2131558486;
			
			///<summary>0x7f0d0057</summary>
			public const int notification_media_cancel_action = 2131558487;
			
			///<summary>0x7f0d0058</summary>
			public const int notification_template_big_media = 2131558488;
			
			///<summary>0x7f0d0059</summary>
			public const int notification_template_big_media_custom = 2131558489;
			
			///<summary>0x7f0d005a</summary>
			public const int notification_template_big_media_narrow = 2131558490;
			
			///<summary>0x7f0d005b</summary>
			public const int notification_template_big_media_narrow_custom = 2131558491;
			
			///<summary>0x7f0d005c</summary>
			public const int notification_template_custom_big = 2131558492;
			
			///<summary>0x7f0d005d</summary>
			public const int notification_template_icon_group = 2131558493;
			
			///<summary>0x7f0d005e</summary>
			public const int notification_template_lines_media = 2131558494;
			
			///<summary>0x7f0d005f</summary>
			public const int notification_template_media = 2131558495;
			
			///<summary>0x7f0d0060</summary>
			public const int notification_template_media_custom = 2131558496;
			
			///<summary>0x7f0d0061</summary>
			public const int notification_template_part_chronometer = 2131558497;
			
			///<summary>0x7f0d0062</summary>
			public const int notification_template_part_time = 2131558498;
			
			///<summary>0x7f0d0063</summary>
			public const int preference = 2131558499;
			
			///<summary>0x7f0d0064</summary>
			public const int preference_category = 2131558500;
			
			///<summary>0x7f0d0065</summary>
			public const int preference_category_material = 2131558501;
			
			///<summary>0x7f0d0066</summary>
			public const int preference_dialog_edittext = 2131558502;
			
			///<summary>0x7f0d0067</summary>
			public const int preference_dropdown = 2131558503;
			
			///<summary>0x7f0d0068</summary>
			public const int preference_dropdown_material = 2131558504;
			
			///<summary>0x7f0d0069</summary>
			public const int preference_information = 2131558505;
			
			///<summary>0x7f0d006a</summary>
			public const int preference_information_material = 2131558506;
			
			///<summary>0x7f0d006b</summary>
			public const int preference_list_fragment = 2131558507;
			
			///<summary>0x7f0d006c</summary>
			public const int preference_material = 2131558508;
			
			///<summary>0x7f0d006d</summary>
			public const int preference_recyclerview = 2131558509;

			///<summary>0x7f0d006e</summary>
			public const int preference_widget_checkbox = 2131558510;
			
			///<summary>0x7f0d006f</summary>
			public const int preference_widget_seekbar = 2131558511;
			
			///<summary>0x7f0d0070</summary>
			public const int preference_widget_seekbar_material = 2131558512;
			
			///<summary>0x7f0d0071</summary>
			public const int preference_widget_switch = 2131558513;
			
			///<summary>0x7f0d0072</summary>
			public const int preference_widget_switch_compat = 2131558514;
			
			///<summary>0x7f0d0073</summary>
			public const int RootLayout = 2131558515;
			
			///<summary>0x7f0d0074</summary>
			public const int select_dialog_item_material = 2131558516;
			
			///<summary>0x7f0d0075</summary>
			public const int select_dialog_multichoice_material = 2131558517;
			
			///<summary>0x7f0d0076</summary>
			public const int select_dialog_singlechoice_material = 2131558518;
			
			///<summary>0x7f0d0077</summary>
			public const int ShellContent = 2131558519;
			
			///<summary>0x7f0d0078</summary>
			public const int support_simple_spinner_dropdown_item = 2131558520;
			
			///<summary>0x7f0d0079</summary>
			public const int Tabbar = 2131558521;
			
			///<summary>0x7f0d007a</summary>
			public const int Toolbar = 2131558522;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public class Mipmap {
			
			public const int background_generic = 2131623936;
			
			public const int background_lantus = 2131623937;
			
			public const int background_neutral = 2131623938;
			
			public const int background_toujeo = 2131623939;
			
			public const int hemisphere_generic = 2131623940;
			
			public const int icon = 2131623941;
			
			public const int icon_launcher = 2131623942;
			
			public const int icon_round = 2131623943;
			
			public const int language_icon = 2131623944;
			
			public const int launcher_foreground = 2131623945;
			
			public const int logo_lantus = 2131623946;
			
			public const int logo_lantus_es = 2131623947;
			
			public const int logo_toujeo = 2131623948;
			
			public const int logo_toujeo_es = 2131623949;
			
			public const int low_blood_sugar = 2131623950;
			
			public const int my_dose_coach = 2131623951;
			
			public const int splash_logo_675_675 = 2131623952;
			
			public const int winner_trophy = 2131623953;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
		
		public class Raw {
			
			public const int bugsee_inject_ajax = 2131689472;
			
			public const int bugsee_inject_hidden_view = 2131689473;
			
			public const int bugsee_isoparser_default = 2131689474;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public class String {
			
			public const int abc_action_bar_home_description = 2131755008;
			
			public const int abc_action_bar_up_description = 2131755009;
			
			public const int abc_action_menu_overflow_description = 2131755010;
			
			public const int abc_action_mode_done = 2131755011;
			
			public const int abc_activitychooserview_choose_application = 2131755013;
			
			public const int abc_activity_chooser_view_see_all = 2131755012;
			
			public const int abc_capital_off = 2131755014;
			
			public const int abc_capital_on = 2131755015;
			
			public const int abc_menu_alt_shortcut_label = 2131755016;
			
			public const int abc_menu_ctrl_shortcut_label = 2131755017;
			
			public const int abc_menu_delete_shortcut_label = 2131755018;
			
			public const int abc_menu_enter_shortcut_label = 2131755019;
			
			public const int abc_menu_function_shortcut_label = 2131755020;
			
			public const int abc_menu_meta_shortcut_label = 2131755021;
			
			public const int abc_menu_shift_shortcut_label = 2131755022;
			
			public const int abc_menu_space_shortcut_label = 2131755023;
			
			public const int abc_menu_sym_shortcut_label = 2131755024;
			
			public const int abc_prepend_shortcut_label = 2131755025;

			public const int abc_search_hint = 2131755026;

			public const int abc_searchview_description_clear = 2131755027;

			public const int abc_searchview_description_query = 2131755028;

			public const int abc_searchview_description_search = 2131755029;

			public const int abc_searchview_description_submit = 2131755030;

			public const int abc_searchview_description_voice = 2131755031;

			public const int abc_shareactionprovider_share_with = 2131755032;

			public const int abc_shareactionprovider_share_with_application = 2131755033;

			public const int abc_toolbar_collapse_description = 2131755034;

			public const int app_name = 2131755035;

			public const int appbar_scrolling_view_behavior = 2131755036;

			public const int bottom_sheet_behavior = 2131755037;
			
			public const int bugsee_bug_description_label = 2131755038;
			
			public const int bugsee_bug_short_summary = 2131755039;
			
			public const int bugsee_continue = 2131755040;
			
			public const int bugsee_delete_bug_accept = 2131755041;
			
			public const int bugsee_delete_bug_decline = 2131755042;
			
			public const int bugsee_delete_bug_description = 2131755043;
			
			public const int bugsee_delete_bug_title = 2131755044;
			
			public const int bugsee_delete_screenshot_accept = 2131755045;
			
			public const int bugsee_delete_screenshot_decline = 2131755046;
			
			public const int bugsee_delete_screenshot_description = 2131755047;
			
			public const int bugsee_delete_screenshot_title = 2131755048;
			
			public const int bugsee_done = 2131755049;
			
			public const int bugsee_edit = 2131755050;
			
			public const int bugsee_feedback_action_bar_subtitle = 2131755051;
			
			public const int bugsee_feedback_action_bar_title = 2131755052;
			
			public const int bugsee_feedback_app_version_changed = 2131755053;
			
			public const int bugsee_feedback_default_greeting = 2131755054;
			
			public const int bugsee_feedback_general_error_info = 2131755055;
			
			public const int bugsee_feedback_network_error_info = 2131755056;
			
			public const int bugsee_feedback_network_unavailable_toast = 2131755057;
			
			public const int bugsee_feedback_wait_for_update = 2131755058;
			
			public const int bugsee_foreground_service_description = 2131755059;
			
			public const int bugsee_info_dialog_positive_button = 2131755060;
			
			public const int bugsee_lib_name = 2131755061;
			
			public const int bugsee_loading = 2131755062;
			
			public const int bugsee_notification_report_text = 2131755063;
			
			public const int bugsee_notification_report_title = 2131755064;
			
			public const int bugsee_remove_screenshot_changes_description = 2131755065;
			
			public const int bugsee_remove_screenshot_changes_remove = 2131755066;
			
			public const int bugsee_remove_screenshot_changes_save = 2131755067;
			
			public const int bugsee_remove_screenshot_changes_title = 2131755068;
			
			public const int bugsee_report_description_is_required = 2131755069;
			
			public const int bugsee_report_email_is_required = 2131755070;
			
			public const int bugsee_report_labels_is_required = 2131755071;
			
			public const int bugsee_report_labels_title = 2131755072;
			
			public const int bugsee_report_summary_is_required = 2131755073;
			
			public const int bugsee_report_wait_for_update = 2131755074;
			
			public const int bugsee_reporter_email_key = 2131755075;
			
			public const int bugsee_reporter_email_title = 2131755076;
			
			public const int bugsee_request_email_label_1 = 2131755077;
			
			public const int bugsee_request_email_label_2 = 2131755078;
			
			public const int bugsee_retry_dialog_negative_button = 2131755079;
			
			public const int bugsee_retry_dialog_positive_button = 2131755080;
			
			public const int bugsee_send = 2131755081;
			
			public const int bugsee_severity_blocker = 2131755082;
			
			public const int bugsee_severity_critical = 2131755083;
			
			public const int bugsee_severity_high = 2131755084;
			
			public const int bugsee_severity_low = 2131755085;
			
			public const int bugsee_severity_medium = 2131755086;
			
			public const int bugsee_skip = 2131755087;
			
			public const int bugsee_toast_started_to_send_report = 2131755088;
			
			public const int bugsee_today = 2131755089;
			
			public const int bugsee_type_a_message = 2131755090;
			
			public const int bugsee_version = 2131755091;
			
			public const int bugsee_yesterday = 2131755092;

			public const int character_counter_content_description = 2131755093;

			public const int character_counter_pattern = 2131755094;

			public const int common_google_play_services_enable_button = 2131755095;

			public const int common_google_play_services_enable_text = 2131755096;

			public const int common_google_play_services_enable_title = 2131755097;

			public const int common_google_play_services_install_button = 2131755098;

			public const int common_google_play_services_install_text = 2131755099;

			public const int common_google_play_services_install_title = 2131755100;

			public const int common_google_play_services_notification_channel_name = 2131755101;

			public const int common_google_play_services_notification_ticker = 2131755102;

			public const int common_google_play_services_unknown_issue = 2131755103;

			public const int common_google_play_services_unsupported_text = 2131755104;

			public const int common_google_play_services_update_button = 2131755105;

			public const int common_google_play_services_update_text = 2131755106;

			public const int common_google_play_services_update_title = 2131755107;

			public const int common_google_play_services_updating_text = 2131755108;

			public const int common_google_play_services_wear_update_text = 2131755109;

			public const int common_open_on_phone = 2131755110;

			public const int common_signin_button_text = 2131755111;

			public const int common_signin_button_text_long = 2131755112;

			public const int confirm_device_credential_password = 2131755113;

			public const int copy = 2131755114;

			public const int default_error_msg = 2131755115;

			public const int expand_button_title = 2131755116;

			public const int fab_transformation_scrim_behavior = 2131755117;

			public const int fab_transformation_sheet_behavior = 2131755118;

			public const int fingerprint_dialog_touch_sensor = 2131755119;

			public const int fingerprint_error_hw_not_available = 2131755120;

			public const int fingerprint_error_hw_not_present = 2131755121;

			public const int fingerprint_error_lockout = 2131755122;

			public const int fingerprint_error_no_fingerprints = 2131755123;

			public const int fingerprint_error_user_canceled = 2131755124;

			public const int fingerprint_not_recognized = 2131755125;

			public const int generic_error_no_device_credential = 2131755126;

			public const int generic_error_no_keyguard = 2131755127;

			public const int generic_error_user_canceled = 2131755128;

			public const int hello = 2131755129;

			public const int hide_bottom_view_on_scroll_behavior = 2131755130;
			
			public const int mdtp_am = 2131755131;
			
			public const int mdtp_ampm_circle_radius_multiplier = 2131755132;
			
			public const int mdtp_cancel = 2131755133;
			
			public const int mdtp_circle_radius_multiplier = 2131755134;
			
			public const int mdtp_circle_radius_multiplier_24HourMode = 2131755135;
			
			public const int mdtp_date = 2131755136;
			
			public const int mdtp_date_v1_monthyear = 2131755137;
			
			public const int mdtp_date_v2_daymonthyear = 2131755138;
			
			public const int mdtp_day_of_week_label_typeface = 2131755139;
			
			public const int mdtp_day_picker_description = 2131755140;
			
			public const int mdtp_deleted_key = 2131755141;
			
			public const int mdtp_done_label = 2131755142;
			
			public const int mdtp_hour_picker_description = 2131755143;
			
			public const int mdtp_item_is_selected = 2131755144;
			
			public const int mdtp_minute_picker_description = 2131755145;
			
			public const int mdtp_next_month_arrow_description = 2131755146;
			
			public const int mdtp_numbers_radius_multiplier_inner = 2131755147;
			
			public const int mdtp_numbers_radius_multiplier_normal = 2131755148;
			
			public const int mdtp_numbers_radius_multiplier_outer = 2131755149;
			
			public const int mdtp_ok = 2131755150;
			
			public const int mdtp_pm = 2131755151;
			
			public const int mdtp_previous_month_arrow_description = 2131755152;
			
			public const int mdtp_radial_numbers_typeface = 2131755153;
			
			public const int mdtp_sans_serif = 2131755154;
			
			public const int mdtp_second_picker_description = 2131755155;
			
			public const int mdtp_select_day = 2131755156;
			
			public const int mdtp_select_hours = 2131755157;
			
			public const int mdtp_select_minutes = 2131755158;
			
			public const int mdtp_select_seconds = 2131755159;
			
			public const int mdtp_select_year = 2131755160;
			
			public const int mdtp_selection_radius_multiplier = 2131755161;
			
			public const int mdtp_text_size_multiplier_inner = 2131755162;
			
			public const int mdtp_text_size_multiplier_inner_v2 = 2131755163;
			
			public const int mdtp_text_size_multiplier_normal = 2131755164;
			
			public const int mdtp_text_size_multiplier_outer = 2131755165;
			
			public const int mdtp_text_size_multiplier_outer_v2 = 2131755166;
			
			public const int mdtp_time = 2131755167;
			
			public const int mdtp_time_placeholder = 2131755168;
			
			public const int mdtp_time_separator = 2131755169;
			
			public const int mdtp_year_picker_description = 2131755170;

			public const int mtrl_chip_close_icon_content_description = 2131755171;

			public const int nav_app_bar_navigate_up_description = 2131755172;

			public const int nav_app_bar_open_drawer_description = 2131755173;

			public const int not_set = 2131755174;

			public const int overflow_tab_title = 2131755175;

			public const int password_toggle_content_description = 2131755176;

			public const int path_password_eye = 2131755177;

			public const int path_password_eye_mask_strike_through = 2131755178;

			public const int path_password_eye_mask_visible = 2131755179;

			public const int path_password_strike_through = 2131755180;

			public const int preference_copied = 2131755181;

			public const int search_menu_title = 2131755182;

			public const int status_bar_notification_info_overflow = 2131755183;

			public const int summary_collapsed_preference_list = 2131755184;

			public const int url_intercept_definition = 2131755185;

			public const int v7_preference_off = 2131755186;

			public const int v7_preference_on = 2131755187;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
