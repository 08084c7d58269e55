#pragma warning disable 1591

namespace MyDoseCoach.Droid {
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
    public partial class Resource {
        
        public partial class Drawable {
            
            // aapt resource value: 0x7f080006
            public const int abc_ab_share_pack_mtrl_alpha = 2131230726;
            
            // aapt resource value: 0x7f080007
            public const int abc_action_bar_item_background_material = 2131230727;
            
            // aapt resource value: 0x7f080008
            public const int abc_btn_borderless_material = 2131230728;
            
            // aapt resource value: 0x7f080009
            public const int abc_btn_check_material = 2131230729;
            
            // aapt resource value: 0x7f08000a
            public const int abc_btn_check_material_anim = 2131230730;
            
            // aapt resource value: 0x7f08000b
            public const int abc_btn_check_to_on_mtrl_000 = 2131230731;
            
            // aapt resource value: 0x7f08000c
            public const int abc_btn_check_to_on_mtrl_015 = 2131230732;
            
            // aapt resource value: 0x7f08000d
            public const int abc_btn_colored_material = 2131230733;
            
            // aapt resource value: 0x7f08000e
            public const int abc_btn_default_mtrl_shape = 2131230734;
            
            // aapt resource value: 0x7f08000f
            public const int abc_btn_radio_material = 2131230735;
            
            // aapt resource value: 0x7f080010
            public const int abc_btn_radio_material_anim = 2131230736;
            
            // aapt resource value: 0x7f080011
            public const int abc_btn_radio_to_on_mtrl_000 = 2131230737;
            
            // aapt resource value: 0x7f080012
            public const int abc_btn_radio_to_on_mtrl_015 = 2131230738;
            
            // aapt resource value: 0x7f080013
            public const int abc_btn_switch_to_on_mtrl_00001 = 2131230739;
            
            // aapt resource value: 0x7f080014
            public const int abc_btn_switch_to_on_mtrl_00012 = 2131230740;
            
            // aapt resource value: 0x7f080015
            public const int abc_cab_background_internal_bg = 2131230741;
            
            // aapt resource value: 0x7f080016
            public const int abc_cab_background_top_material = 2131230742;
            
            // aapt resource value: 0x7f080017
            public const int abc_cab_background_top_mtrl_alpha = 2131230743;
            
            // aapt resource value: 0x7f080018
            public const int abc_control_background_material = 2131230744;
            
            // aapt resource value: 0x7f080019
            public const int abc_dialog_material_background = 2131230745;
            
            // aapt resource value: 0x7f08001a
            public const int abc_edit_text_material = 2131230746;
            
            // aapt resource value: 0x7f08001b
            public const int abc_ic_ab_back_material = 2131230747;
            
            // aapt resource value: 0x7f08001c
            public const int abc_ic_arrow_drop_right_black_24dp = 2131230748;
            
            // aapt resource value: 0x7f08001d
            public const int abc_ic_clear_material = 2131230749;
            
            // aapt resource value: 0x7f08001e
            public const int abc_ic_commit_search_api_mtrl_alpha = 2131230750;
            
            // aapt resource value: 0x7f08001f
            public const int abc_ic_go_search_api_material = 2131230751;
            
            // aapt resource value: 0x7f080020
            public const int abc_ic_menu_copy_mtrl_am_alpha = 2131230752;
            
            // aapt resource value: 0x7f080021
            public const int abc_ic_menu_cut_mtrl_alpha = 2131230753;
            
            // aapt resource value: 0x7f080022
            public const int abc_ic_menu_overflow_material = 2131230754;
            
            // aapt resource value: 0x7f080023
            public const int abc_ic_menu_paste_mtrl_am_alpha = 2131230755;
            
            // aapt resource value: 0x7f080024
            public const int abc_ic_menu_selectall_mtrl_alpha = 2131230756;
            
            // aapt resource value: 0x7f080025
            public const int abc_ic_menu_share_mtrl_alpha = 2131230757;
            
            // aapt resource value: 0x7f080026
            public const int abc_ic_search_api_material = 2131230758;
            
            // aapt resource value: 0x7f080027
            public const int abc_ic_star_black_16dp = 2131230759;
            
            // aapt resource value: 0x7f080028
            public const int abc_ic_star_black_36dp = 2131230760;
            
            // aapt resource value: 0x7f080029
            public const int abc_ic_star_black_48dp = 2131230761;
            
            // aapt resource value: 0x7f08002a
            public const int abc_ic_star_half_black_16dp = 2131230762;
            
            // aapt resource value: 0x7f08002b
            public const int abc_ic_star_half_black_36dp = 2131230763;
            
            // aapt resource value: 0x7f08002c
            public const int abc_ic_star_half_black_48dp = 2131230764;
            
            // aapt resource value: 0x7f08002d
            public const int abc_ic_voice_search_api_material = 2131230765;
            
            // aapt resource value: 0x7f08002e
            public const int abc_item_background_holo_dark = 2131230766;
            
            // aapt resource value: 0x7f08002f
            public const int abc_item_background_holo_light = 2131230767;
            
            // aapt resource value: 0x7f080030
            public const int abc_list_divider_material = 2131230768;
            
            // aapt resource value: 0x7f080031
            public const int abc_list_divider_mtrl_alpha = 2131230769;
            
            // aapt resource value: 0x7f080032
            public const int abc_list_focused_holo = 2131230770;
            
            // aapt resource value: 0x7f080033
            public const int abc_list_longpressed_holo = 2131230771;
            
            // aapt resource value: 0x7f080034
            public const int abc_list_pressed_holo_dark = 2131230772;
            
            // aapt resource value: 0x7f080035
            public const int abc_list_pressed_holo_light = 2131230773;
            
            // aapt resource value: 0x7f080036
            public const int abc_list_selector_background_transition_holo_dark = 2131230774;
            
            // aapt resource value: 0x7f080037
            public const int abc_list_selector_background_transition_holo_light = 2131230775;
            
            // aapt resource value: 0x7f080038
            public const int abc_list_selector_disabled_holo_dark = 2131230776;
            
            // aapt resource value: 0x7f080039
            public const int abc_list_selector_disabled_holo_light = 2131230777;
            
            // aapt resource value: 0x7f08003a
            public const int abc_list_selector_holo_dark = 2131230778;
            
            // aapt resource value: 0x7f08003b
            public const int abc_list_selector_holo_light = 2131230779;
            
            // aapt resource value: 0x7f08003c
            public const int abc_menu_hardkey_panel_mtrl_mult = 2131230780;
            
            // aapt resource value: 0x7f08003d
            public const int abc_popup_background_mtrl_mult = 2131230781;
            
            // aapt resource value: 0x7f08003e
            public const int abc_ratingbar_indicator_material = 2131230782;
            
            // aapt resource value: 0x7f08003f
            public const int abc_ratingbar_material = 2131230783;
            
            // aapt resource value: 0x7f080040
            public const int abc_ratingbar_small_material = 2131230784;
            
            // aapt resource value: 0x7f080041
            public const int abc_scrubber_control_off_mtrl_alpha = 2131230785;
            
            // aapt resource value: 0x7f080042
            public const int abc_scrubber_control_to_pressed_mtrl_000 = 2131230786;
            
            // aapt resource value: 0x7f080043
            public const int abc_scrubber_control_to_pressed_mtrl_005 = 2131230787;
            
            // aapt resource value: 0x7f080044
            public const int abc_scrubber_primary_mtrl_alpha = 2131230788;
            
            // aapt resource value: 0x7f080045
            public const int abc_scrubber_track_mtrl_alpha = 2131230789;
            
            // aapt resource value: 0x7f080046
            public const int abc_seekbar_thumb_material = 2131230790;
            
            // aapt resource value: 0x7f080047
            public const int abc_seekbar_tick_mark_material = 2131230791;
            
            // aapt resource value: 0x7f080048
            public const int abc_seekbar_track_material = 2131230792;
            
            // aapt resource value: 0x7f080049
            public const int abc_spinner_mtrl_am_alpha = 2131230793;
            
            // aapt resource value: 0x7f08004a
            public const int abc_spinner_textfield_background_material = 2131230794;
            
            // aapt resource value: 0x7f08004b
            public const int abc_switch_thumb_material = 2131230795;
            
            // aapt resource value: 0x7f08004c
            public const int abc_switch_track_mtrl_alpha = 2131230796;
            
            // aapt resource value: 0x7f08004d
            public const int abc_tab_indicator_material = 2131230797;
            
            // aapt resource value: 0x7f08004e
            public const int abc_tab_indicator_mtrl_alpha = 2131230798;
            
            // aapt resource value: 0x7f08004f
            public const int abc_text_cursor_material = 2131230799;
            
            // aapt resource value: 0x7f080050
            public const int abc_text_select_handle_left_mtrl_dark = 2131230800;
            
            // aapt resource value: 0x7f080051
            public const int abc_text_select_handle_left_mtrl_light = 2131230801;
            
            // aapt resource value: 0x7f080052
            public const int abc_text_select_handle_middle_mtrl_dark = 2131230802;
            
            // aapt resource value: 0x7f080053
            public const int abc_text_select_handle_middle_mtrl_light = 2131230803;
            
            // aapt resource value: 0x7f080054
            public const int abc_text_select_handle_right_mtrl_dark = 2131230804;
            
            // aapt resource value: 0x7f080055
            public const int abc_text_select_handle_right_mtrl_light = 2131230805;
            
            // aapt resource value: 0x7f080056
            public const int abc_textfield_activated_mtrl_alpha = 2131230806;
            
            // aapt resource value: 0x7f080057
            public const int abc_textfield_default_mtrl_alpha = 2131230807;
            
            // aapt resource value: 0x7f080058
            public const int abc_textfield_search_activated_mtrl_alpha = 2131230808;
            
            // aapt resource value: 0x7f080059
            public const int abc_textfield_search_default_mtrl_alpha = 2131230809;
            
            // aapt resource value: 0x7f08005a
            public const int abc_textfield_search_material = 2131230810;
            
            // aapt resource value: 0x7f08005b
            public const int abc_vector_test = 2131230811;
            
            // aapt resource value: 0x7f08005c
            public const int avd_hide_password = 2131230812;
            
            // aapt resource value: 0x7f08005d
            public const int avd_show_password = 2131230813;
            
            // aapt resource value: 0x7f08005e
            public const int background_generic = 2131230814;
            
            // aapt resource value: 0x7f08005f
            public const int background_lantus = 2131230815;

            // aapt resource value: 0x7f080060
            public const int background_neutral = 2131230816;

            // aapt resource value: 0x7f080061
            public const int background_toujeo = 2131230817;

            // aapt resource value: 0x7f080062
            public const int btn_checkbox_checked_mtrl = 2131230818;
            
            // aapt resource value: 0x7f080063
            public const int btn_checkbox_checked_to_unchecked_mtrl_animation = 2131230819;
            
            // aapt resource value: 0x7f080064
            public const int btn_checkbox_unchecked_mtrl = 2131230820;
            
            // aapt resource value: 0x7f080065
            public const int btn_checkbox_unchecked_to_checked_mtrl_animation = 2131230821;
            
            // aapt resource value: 0x7f080066
            public const int btn_radio_off_mtrl = 2131230822;
            
            // aapt resource value: 0x7f080067
            public const int btn_radio_off_to_on_mtrl_animation = 2131230823;
            
            // aapt resource value: 0x7f080068
            public const int btn_radio_on_mtrl = 2131230824;
            
            // aapt resource value: 0x7f080069
            public const int btn_radio_on_to_off_mtrl_animation = 2131230825;
            
            // aapt resource value: 0x7f08006a
            public const int bugsee_action_bar_arrow_back = 2131230826;
            
            // aapt resource value: 0x7f08006b
            public const int bugsee_action_bar_background = 2131230827;
            
            // aapt resource value: 0x7f08006c
            public const int bugsee_action_bar_background_clicked = 2131230828;
            
            // aapt resource value: 0x7f08006d
            public const int bugsee_action_bar_background_normal = 2131230829;
            
            // aapt resource value: 0x7f08006e
            public const int bugsee_anteater_icon_white = 2131230830;
            
            // aapt resource value: 0x7f08006f
            public const int bugsee_anteater_red_icon = 2131230831;
            
            // aapt resource value: 0x7f080070
            public const int bugsee_anteater_red_icon_big = 2131230832;
            
            // aapt resource value: 0x7f080071
            public const int bugsee_button_blue = 2131230833;
            
            // aapt resource value: 0x7f080072
            public const int bugsee_button_blue_click = 2131230834;
            
            // aapt resource value: 0x7f080073
            public const int bugsee_button_blue_disabled = 2131230835;
            
            // aapt resource value: 0x7f080074
            public const int bugsee_button_blue_normal = 2131230836;
            
            // aapt resource value: 0x7f080075
            public const int bugsee_button_dark_gray = 2131230837;
            
            // aapt resource value: 0x7f080076
            public const int bugsee_button_dark_gray_click = 2131230838;
            
            // aapt resource value: 0x7f080077
            public const int bugsee_button_dark_gray_normal = 2131230839;
            
            // aapt resource value: 0x7f080078
            public const int bugsee_button_retry = 2131230840;
            
            // aapt resource value: 0x7f080079
            public const int bugsee_button_retry_click = 2131230841;
            
            // aapt resource value: 0x7f08007a
            public const int bugsee_button_retry_normal = 2131230842;
            
            // aapt resource value: 0x7f08007b
            public const int bugsee_button_severity = 2131230843;
            
            // aapt resource value: 0x7f08007c
            public const int bugsee_button_severity_checked = 2131230844;
            
            // aapt resource value: 0x7f08007d
            public const int bugsee_button_severity_normal = 2131230845;
            
            // aapt resource value: 0x7f08007e
            public const int bugsee_button_severity_text_color = 2131230846;
            
            // aapt resource value: 0x7f08007f
            public const int bugsee_dialog_2_buttons_background = 2131230847;
            
            // aapt resource value: 0x7f080080
            public const int bugsee_dialog_2_buttons_background_inset = 2131230848;
            
            // aapt resource value: 0x7f080081
            public const int bugsee_dialog_background = 2131230849;
            
            // aapt resource value: 0x7f080082
            public const int bugsee_edit_screenshot_background = 2131230850;
            
            // aapt resource value: 0x7f080083
            public const int bugsee_feedback_button_send = 2131230851;
            
            // aapt resource value: 0x7f080084
            public const int bugsee_feedback_button_send_click = 2131230852;
            
            // aapt resource value: 0x7f080085
            public const int bugsee_feedback_button_send_normal = 2131230853;
            
            // aapt resource value: 0x7f080086
            public const int bugsee_feedback_button_skip = 2131230854;
            
            // aapt resource value: 0x7f080087
            public const int bugsee_feedback_button_skip_click = 2131230855;
            
            // aapt resource value: 0x7f080088
            public const int bugsee_feedback_button_skip_normal = 2131230856;
            
            // aapt resource value: 0x7f080089
            public const int bugsee_feedback_client_message_background = 2131230857;
            
            // aapt resource value: 0x7f08008a
            public const int bugsee_feedback_developer_message_background = 2131230858;
            
            // aapt resource value: 0x7f08008b
            public const int bugsee_feedback_icon_message_not_sent = 2131230859;
            
            // aapt resource value: 0x7f08008c
            public const int bugsee_feedback_icon_message_sent = 2131230860;
            
            // aapt resource value: 0x7f08008d
            public const int bugsee_feedback_retry = 2131230861;
            
            // aapt resource value: 0x7f08008e
            public const int bugsee_feedback_version_info_background = 2131230862;
            
            // aapt resource value: 0x7f08008f
            public const int bugsee_icon_bug_1 = 2131230863;
            
            // aapt resource value: 0x7f080090
            public const int bugsee_icon_bug_2 = 2131230864;
            
            // aapt resource value: 0x7f080091
            public const int bugsee_icon_bug_3 = 2131230865;
            
            // aapt resource value: 0x7f080092
            public const int bugsee_icon_bug_4 = 2131230866;
            
            // aapt resource value: 0x7f080093
            public const int bugsee_icon_bug_5 = 2131230867;
            
            // aapt resource value: 0x7f080094
            public const int bugsee_icon_close = 2131230868;
            
            // aapt resource value: 0x7f080095
            public const int bugsee_icon_close_dot = 2131230869;
            
            // aapt resource value: 0x7f080096
            public const int bugsee_icon_undo = 2131230870;
            
            // aapt resource value: 0x7f080097
            public const int bugsee_screenshot_label_color_blue = 2131230871;
            
            // aapt resource value: 0x7f080098
            public const int bugsee_screenshot_label_color_blue_checked = 2131230872;
            
            // aapt resource value: 0x7f080099
            public const int bugsee_screenshot_label_color_blue_normal = 2131230873;
            
            // aapt resource value: 0x7f08009a
            public const int bugsee_screenshot_label_color_green = 2131230874;
            
            // aapt resource value: 0x7f08009b
            public const int bugsee_screenshot_label_color_green_checked = 2131230875;
            
            // aapt resource value: 0x7f08009c
            public const int bugsee_screenshot_label_color_green_normal = 2131230876;
            
            // aapt resource value: 0x7f08009d
            public const int bugsee_screenshot_label_color_red = 2131230877;
            
            // aapt resource value: 0x7f08009e
            public const int bugsee_screenshot_label_color_red_checked = 2131230878;
            
            // aapt resource value: 0x7f08009f
            public const int bugsee_screenshot_label_color_red_normal = 2131230879;
            
            // aapt resource value: 0x7f0800a0
            public const int bugsee_screenshot_label_color_yellow = 2131230880;
            
            // aapt resource value: 0x7f0800a1
            public const int bugsee_screenshot_label_color_yellow_checked = 2131230881;
            
            // aapt resource value: 0x7f0800a2
            public const int bugsee_screenshot_label_color_yellow_normal = 2131230882;
            
            // aapt resource value: 0x7f0800a3
            public const int bugsee_standard_dialog_button = 2131230883;
            
            // aapt resource value: 0x7f0800a4
            public const int bugsee_standard_dialog_button_clicked = 2131230884;
            
            // aapt resource value: 0x7f0800a5
            public const int bugsee_standard_dialog_button_normal = 2131230885;
            
            // aapt resource value: 0x7f0800a6
            public const int CE_0051 = 2131230886;
            
            // aapt resource value: 0x7f0800a7
            public const int common_full_open_on_phone = 2131230887;
            
            // aapt resource value: 0x7f0800a8
            public const int common_google_signin_btn_icon_dark = 2131230888;
            
            // aapt resource value: 0x7f0800a9
            public const int common_google_signin_btn_icon_dark_focused = 2131230889;
            
            // aapt resource value: 0x7f0800aa
            public const int common_google_signin_btn_icon_dark_normal = 2131230890;
            
            // aapt resource value: 0x7f0800ab
            public const int common_google_signin_btn_icon_dark_normal_background = 2131230891;
            
            // aapt resource value: 0x7f0800ac
            public const int common_google_signin_btn_icon_disabled = 2131230892;
            
            // aapt resource value: 0x7f0800ad
            public const int common_google_signin_btn_icon_light = 2131230893;
            
            // aapt resource value: 0x7f0800ae
            public const int common_google_signin_btn_icon_light_focused = 2131230894;
            
            // aapt resource value: 0x7f0800af
            public const int common_google_signin_btn_icon_light_normal = 2131230895;
            
            // aapt resource value: 0x7f0800b0
            public const int common_google_signin_btn_icon_light_normal_background = 2131230896;
            
            // aapt resource value: 0x7f0800b1
            public const int common_google_signin_btn_text_dark = 2131230897;
            
            // aapt resource value: 0x7f0800b2
            public const int common_google_signin_btn_text_dark_focused = 2131230898;
            
            // aapt resource value: 0x7f0800b3
            public const int common_google_signin_btn_text_dark_normal = 2131230899;
            
            // aapt resource value: 0x7f0800b4
            public const int common_google_signin_btn_text_dark_normal_background = 2131230900;
            
            // aapt resource value: 0x7f0800b5
            public const int common_google_signin_btn_text_disabled = 2131230901;
            
            // aapt resource value: 0x7f0800b6
            public const int common_google_signin_btn_text_light = 2131230902;
            
            // aapt resource value: 0x7f0800b7
            public const int common_google_signin_btn_text_light_focused = 2131230903;
            
            // aapt resource value: 0x7f0800b8
            public const int common_google_signin_btn_text_light_normal = 2131230904;
            
            // aapt resource value: 0x7f0800b9
            public const int common_google_signin_btn_text_light_normal_background = 2131230905;
            
            // aapt resource value: 0x7f0800ba
            public const int design_bottom_navigation_item_background = 2131230906;
            
            // aapt resource value: 0x7f0800bb
            public const int design_fab_background = 2131230907;
            
            // aapt resource value: 0x7f0800bc
            public const int design_ic_visibility = 2131230908;
            
            // aapt resource value: 0x7f0800bd
            public const int design_ic_visibility_off = 2131230909;
            
            // aapt resource value: 0x7f0800be
            public const int design_password_eye = 2131230910;

            // aapt resource value: 0x7f0800bf
            public const int design_snackbar_background = 2131230911;

            // aapt resource value: 0x7f0800c0
            public const int fabricante = 2131230912;

            // aapt resource value: 0x7f0800c1
            public const int fingerprint_dialog_error = 2131230913;

            // aapt resource value: 0x7f0800c2
            public const int fingerprint_dialog_fp_icon = 2131230914;

            // aapt resource value: 0x7f0800c3
            public const int googleg_disabled_color_18 = 2131230915;

            // aapt resource value: 0x7f0800c4
            public const int googleg_standard_color_18 = 2131230916;

            // aapt resource value: 0x7f0800c5
            public const int hemisphere_generic = 2131230917;

            // aapt resource value: 0x7f0800c6
            public const int ic_arrow_down_24dp = 2131230918;

            // aapt resource value: 0x7f0800c7
            public const int ic_mtrl_chip_checked_black = 2131230919;

            // aapt resource value: 0x7f0800c8
            public const int ic_mtrl_chip_checked_circle = 2131230920;

            // aapt resource value: 0x7f0800c9
            public const int ic_mtrl_chip_close_circle = 2131230921;

            // aapt resource value: 0x7f0800ca
            public const int icon_alarm = 2131230922;
            
            // aapt resource value: 0x7f0800cb
            public const int icon_calendar_blank = 2131230923;
            
            // aapt resource value: 0x7f0800cc
            public const int icon_check_grey = 2131230924;
            
            // aapt resource value: 0x7f0800cd
            public const int icon_check_white = 2131230925;
            
            // aapt resource value: 0x7f0800ce
            public const int icon_clock = 2131230926;
            
            // aapt resource value: 0x7f0800cf
            public const int icon_close = 2131230927;
            
            // aapt resource value: 0x7f0800d0
            public const int icon_fluid_white = 2131230928;
            
            // aapt resource value: 0x7f0800d1
            public const int icon_launcher = 2131230929;
            
            // aapt resource value: 0x7f0800d2
            public const int icon_menu_history = 2131230930;
            
            // aapt resource value: 0x7f0800d3
            public const int icon_menu_home = 2131230931;
            
            // aapt resource value: 0x7f0800d4
            public const int icon_menu_instructions = 2131230932;
            
            // aapt resource value: 0x7f0800d5
            public const int icon_menu_resources = 2131230933;
            
            // aapt resource value: 0x7f0800d6
            public const int icon_pen_white = 2131230934;
            
            // aapt resource value: 0x7f0800d7
            public const int info_128_128 = 2131230935;
            
            // aapt resource value: 0x7f0800d8
            public const int language_icon = 2131230936;
            
            // aapt resource value: 0x7f0800d9
            public const int logo_lantus = 2131230937;
            
            // aapt resource value: 0x7f0800da
            public const int logo_lantus_es = 2131230938;
            
            // aapt resource value: 0x7f0800db
            public const int logo_toujeo = 2131230939;
            
            // aapt resource value: 0x7f0800dc
            public const int logo_toujeo_es = 2131230940;
            
            // aapt resource value: 0x7f0800dd
            public const int low_blood_sugar = 2131230941;
            
            // aapt resource value: 0x7f0800de
            public const int mdtp_done_background_color = 2131230942;
            
            // aapt resource value: 0x7f0800df
            public const int mdtp_done_background_color_dark = 2131230943;
            
            // aapt resource value: 0x7f0800e0
            public const int mdtp_ic_chevron_left_black_24dp = 2131230944;
            
            // aapt resource value: 0x7f0800e1
            public const int mdtp_ic_chevron_right_black_24dp = 2131230945;
            
            // aapt resource value: 0x7f0800e2
            public const int mdtp_material_button_background = 2131230946;
            
            // aapt resource value: 0x7f0800e3
            public const int mdtp_material_button_selected = 2131230947;
            
            // aapt resource value: 0x7f0800e4
            public const int mdtp_month_arrow_background = 2131230948;
            
            // aapt resource value: 0x7f0800e5
            public const int mtrl_snackbar_background = 2131230949;
            
            // aapt resource value: 0x7f0800e6
            public const int mtrl_tabs_default_indicator = 2131230950;
            
            // aapt resource value: 0x7f0800e7
            public const int my_dose_coach = 2131230951;
            
            // aapt resource value: 0x7f0800e8
            public const int navigation_empty_icon = 2131230952;
            
            // aapt resource value: 0x7f0800e9
            public const int notification_action_background = 2131230953;
            
            // aapt resource value: 0x7f0800ea
            public const int notification_bg = 2131230954;
            
            // aapt resource value: 0x7f0800eb
            public const int notification_bg_low = 2131230955;
            
            // aapt resource value: 0x7f0800ec
            public const int notification_bg_low_normal = 2131230956;
            
            // aapt resource value: 0x7f0800ed
            public const int notification_bg_low_pressed = 2131230957;
            
            // aapt resource value: 0x7f0800ee
            public const int notification_bg_normal = 2131230958;
            
            // aapt resource value: 0x7f0800ef
            public const int notification_bg_normal_pressed = 2131230959;
            
            // aapt resource value: 0x7f0800f0
            public const int notification_icon_background = 2131230960;
            
            // aapt resource value: 0x7f0800f1
            public const int notification_template_icon_bg = 2131230961;
            
            // aapt resource value: 0x7f0800f2
            public const int notification_template_icon_low_bg = 2131230962;
            
            // aapt resource value: 0x7f0800f3
            public const int notification_tile_bg = 2131230963;
            
            // aapt resource value: 0x7f0800f4
            public const int notify_panel_notification_icon_bg = 2131230964;
            
            // aapt resource value: 0x7f0800f5
            public const int preference_list_divider_material = 2131230965;
            
            // aapt resource value: 0x7f0800f6
            public const int jaltedex_logo = 2131230966;
            
            // aapt resource value: 0x7f0800f7
            public const int splash_logo_675_675 = 2131230967;
            
            // aapt resource value: 0x7f0800f8
            public const int splashscreen = 2131230968;
            
            // aapt resource value: 0x7f0800f9
            public const int tooltip_frame_dark = 2131230969;
            
            // aapt resource value: 0x7f0800fa
            public const int tooltip_frame_light = 2131230970;
            
            // aapt resource value: 0x7f0800fb
            public const int uitable_chevron_default = 2131230971;
            
            // aapt resource value: 0x7f0800fc
            public const int uitable_chevron_white = 2131230972;
            
            // aapt resource value: 0x7f0800fd
            public const int winner_trophy = 2131230973;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
        
        public partial class Font {
            
            // aapt resource value: 0x7f090000
            public const int robotomedium = 2131296256;
            
            static Font() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Font() {
            }
        }
        
        public partial class Id {
            
            // aapt resource value: 0x7f0a0006
            public const int accessibility_action_clickable_span = 2131361798;
            
            // aapt resource value: 0x7f0a0007
            public const int accessibility_custom_action_0 = 2131361799;
            
            // aapt resource value: 0x7f0a0008
            public const int accessibility_custom_action_1 = 2131361800;
            
            // aapt resource value: 0x7f0a0009
            public const int accessibility_custom_action_10 = 2131361801;
            
            // aapt resource value: 0x7f0a000a
            public const int accessibility_custom_action_11 = 2131361802;
            
            // aapt resource value: 0x7f0a000b
            public const int accessibility_custom_action_12 = 2131361803;
            
            // aapt resource value: 0x7f0a000c
            public const int accessibility_custom_action_13 = 2131361804;
            
            // aapt resource value: 0x7f0a000d
            public const int accessibility_custom_action_14 = 2131361805;
            
            // aapt resource value: 0x7f0a000e
            public const int accessibility_custom_action_15 = 2131361806;
            
            // aapt resource value: 0x7f0a000f
            public const int accessibility_custom_action_16 = 2131361807;
            
            // aapt resource value: 0x7f0a0010
            public const int accessibility_custom_action_17 = 2131361808;
            
            // aapt resource value: 0x7f0a0011
            public const int accessibility_custom_action_18 = 2131361809;
            
            // aapt resource value: 0x7f0a0012
            public const int accessibility_custom_action_19 = 2131361810;
            
            // aapt resource value: 0x7f0a0013
            public const int accessibility_custom_action_2 = 2131361811;
            
            // aapt resource value: 0x7f0a0014
            public const int accessibility_custom_action_20 = 2131361812;
            
            // aapt resource value: 0x7f0a0015
            public const int accessibility_custom_action_21 = 2131361813;
            
            // aapt resource value: 0x7f0a0016
            public const int accessibility_custom_action_22 = 2131361814;
            
            // aapt resource value: 0x7f0a0017
            public const int accessibility_custom_action_23 = 2131361815;
            
            // aapt resource value: 0x7f0a0018
            public const int accessibility_custom_action_24 = 2131361816;
            
            // aapt resource value: 0x7f0a0019
            public const int accessibility_custom_action_25 = 2131361817;
            
            // aapt resource value: 0x7f0a001a
            public const int accessibility_custom_action_26 = 2131361818;
            
            // aapt resource value: 0x7f0a001b
            public const int accessibility_custom_action_27 = 2131361819;
            
            // aapt resource value: 0x7f0a001c
            public const int accessibility_custom_action_28 = 2131361820;
            
            // aapt resource value: 0x7f0a001d
            public const int accessibility_custom_action_29 = 2131361821;
            
            // aapt resource value: 0x7f0a001e
            public const int accessibility_custom_action_3 = 2131361822;
            
            // aapt resource value: 0x7f0a001f
            public const int accessibility_custom_action_30 = 2131361823;
            
            // aapt resource value: 0x7f0a0020
            public const int accessibility_custom_action_31 = 2131361824;
            
            // aapt resource value: 0x7f0a0021
            public const int accessibility_custom_action_4 = 2131361825;
            
            // aapt resource value: 0x7f0a0022
            public const int accessibility_custom_action_5 = 2131361826;
            
            // aapt resource value: 0x7f0a0023
            public const int accessibility_custom_action_6 = 2131361827;
            
            // aapt resource value: 0x7f0a0024
            public const int accessibility_custom_action_7 = 2131361828;
            
            // aapt resource value: 0x7f0a0025
            public const int accessibility_custom_action_8 = 2131361829;
            
            // aapt resource value: 0x7f0a0026
            public const int accessibility_custom_action_9 = 2131361830;
            
            // aapt resource value: 0x7f0a0027
            public const int action0 = 2131361831;
            
            // aapt resource value: 0x7f0a0039
            public const int actions = 2131361849;
            
            // aapt resource value: 0x7f0a0028
            public const int action_bar = 2131361832;
            
            // aapt resource value: 0x7f0a0029
            public const int action_bar_activity_content = 2131361833;
            
            // aapt resource value: 0x7f0a002a
            public const int action_bar_container = 2131361834;
            
            // aapt resource value: 0x7f0a002b
            public const int action_bar_root = 2131361835;
            
            // aapt resource value: 0x7f0a002c
            public const int action_bar_spinner = 2131361836;
            
            // aapt resource value: 0x7f0a002d
            public const int action_bar_subtitle = 2131361837;
            
            // aapt resource value: 0x7f0a002e
            public const int action_bar_title = 2131361838;
            
            // aapt resource value: 0x7f0a002f
            public const int action_container = 2131361839;
            
            // aapt resource value: 0x7f0a0030
            public const int action_context_bar = 2131361840;
            
            // aapt resource value: 0x7f0a0031
            public const int action_divider = 2131361841;
            
            // aapt resource value: 0x7f0a0032
            public const int action_image = 2131361842;
            
            // aapt resource value: 0x7f0a0033
            public const int action_menu_divider = 2131361843;
            
            // aapt resource value: 0x7f0a0034
            public const int action_menu_presenter = 2131361844;
            
            // aapt resource value: 0x7f0a0035
            public const int action_mode_bar = 2131361845;
            
            // aapt resource value: 0x7f0a0036
            public const int action_mode_bar_stub = 2131361846;
            
            // aapt resource value: 0x7f0a0037
            public const int action_mode_close_button = 2131361847;
            
            // aapt resource value: 0x7f0a0038
            public const int action_text = 2131361848;
            
            // aapt resource value: 0x7f0a003a
            public const int activity_chooser_view_content = 2131361850;
            
            // aapt resource value: 0x7f0a003b
            public const int activity_edit_screenshot = 2131361851;
            
            // aapt resource value: 0x7f0a003c
            public const int add = 2131361852;
            
            // aapt resource value: 0x7f0a003d
            public const int adjust_height = 2131361853;
            
            // aapt resource value: 0x7f0a003e
            public const int adjust_width = 2131361854;
            
            // aapt resource value: 0x7f0a003f
            public const int alertTitle = 2131361855;
            
            // aapt resource value: 0x7f0a0040
            public const int all = 2131361856;
            
            // aapt resource value: 0x7f0a0000
            public const int ALT = 2131361792;
            
            // aapt resource value: 0x7f0a0041
            public const int always = 2131361857;
            
            // aapt resource value: 0x7f0a0042
            public const int async = 2131361858;
            
            // aapt resource value: 0x7f0a0043
            public const int auto = 2131361859;
            
            // aapt resource value: 0x7f0a0044
            public const int beginning = 2131361860;
            
            // aapt resource value: 0x7f0a0045
            public const int blockerLevelGroup = 2131361861;
            
            // aapt resource value: 0x7f0a0046
            public const int blocking = 2131361862;
            
            // aapt resource value: 0x7f0a0047
            public const int blue = 2131361863;
            
            // aapt resource value: 0x7f0a0048
            public const int bottom = 2131361864;
            
            // aapt resource value: 0x7f0a0049
            public const int bottomPanel = 2131361865;
            
            // aapt resource value: 0x7f0a004a
            public const int bottomtab_navarea = 2131361866;
            
            // aapt resource value: 0x7f0a004b
            public const int bottomtab_tabbar = 2131361867;
            
            // aapt resource value: 0x7f0a004c
            public const int browser_actions_header_text = 2131361868;
            
            // aapt resource value: 0x7f0a004d
            public const int browser_actions_menu_item_icon = 2131361869;
            
            // aapt resource value: 0x7f0a004e
            public const int browser_actions_menu_item_text = 2131361870;
            
            // aapt resource value: 0x7f0a004f
            public const int browser_actions_menu_items = 2131361871;
            
            // aapt resource value: 0x7f0a0050
            public const int browser_actions_menu_view = 2131361872;
            
            // aapt resource value: 0x7f0a0051
            public const int bugsee_invisible_view = 2131361873;
            
            // aapt resource value: 0x7f0a0052
            public const int buttonPanel = 2131361874;
            
            // aapt resource value: 0x7f0a0053
            public const int buttons = 2131361875;
            
            // aapt resource value: 0x7f0a0054
            public const int cancel_action = 2131361876;
            
            // aapt resource value: 0x7f0a0055
            public const int center = 2131361877;
            
            // aapt resource value: 0x7f0a0056
            public const int center_horizontal = 2131361878;
            
            // aapt resource value: 0x7f0a0057
            public const int center_vertical = 2131361879;
            
            // aapt resource value: 0x7f0a0058
            public const int checkbox = 2131361880;
            
            // aapt resource value: 0x7f0a0059
            public const int @checked = 2131361881;
            
            // aapt resource value: 0x7f0a005a
            public const int chronometer = 2131361882;
            
            // aapt resource value: 0x7f0a005b
            public const int clear = 2131361883;
            
            // aapt resource value: 0x7f0a005c
            public const int clip_horizontal = 2131361884;
            
            // aapt resource value: 0x7f0a005d
            public const int clip_vertical = 2131361885;
            
            // aapt resource value: 0x7f0a005e
            public const int collapseActionView = 2131361886;
            
            // aapt resource value: 0x7f0a005f
            public const int colorsGroup = 2131361887;
            
            // aapt resource value: 0x7f0a0060
            public const int container = 2131361888;
            
            // aapt resource value: 0x7f0a0061
            public const int content = 2131361889;
            
            // aapt resource value: 0x7f0a0062
            public const int contentContainer = 2131361890;
            
            // aapt resource value: 0x7f0a0063
            public const int contentFragment = 2131361891;
            
            // aapt resource value: 0x7f0a0064
            public const int contentPanel = 2131361892;
            
            // aapt resource value: 0x7f0a0065
            public const int continueButton = 2131361893;
            
            // aapt resource value: 0x7f0a0066
            public const int coordinator = 2131361894;
            
            // aapt resource value: 0x7f0a0067
            public const int crash_exit = 2131361895;
            
            // aapt resource value: 0x7f0a0068
            public const int crash_restart = 2131361896;
            
            // aapt resource value: 0x7f0a0069
            public const int criticalLevelGroup = 2131361897;
            
            // aapt resource value: 0x7f0a0001
            public const int CTRL = 2131361793;
            
            // aapt resource value: 0x7f0a006a
            public const int custom = 2131361898;
            
            // aapt resource value: 0x7f0a006b
            public const int customPanel = 2131361899;
            
            // aapt resource value: 0x7f0a006c
            public const int dark = 2131361900;
            
            // aapt resource value: 0x7f0a006d
            public const int date = 2131361901;
            
            // aapt resource value: 0x7f0a006e
            public const int decor_content_parent = 2131361902;
            
            // aapt resource value: 0x7f0a006f
            public const int default_activity_button = 2131361903;
            
            // aapt resource value: 0x7f0a0070
            public const int delimiter = 2131361904;
            
            // aapt resource value: 0x7f0a0071
            public const int description = 2131361905;
            
            // aapt resource value: 0x7f0a0072
            public const int design_bottom_sheet = 2131361906;
            
            // aapt resource value: 0x7f0a0073
            public const int design_menu_item_action_area = 2131361907;
            
            // aapt resource value: 0x7f0a0074
            public const int design_menu_item_action_area_stub = 2131361908;
            
            // aapt resource value: 0x7f0a0075
            public const int design_menu_item_text = 2131361909;
            
            // aapt resource value: 0x7f0a0076
            public const int design_navigation_view = 2131361910;
            
            // aapt resource value: 0x7f0a0077
            public const int dialog_button = 2131361911;
            
            // aapt resource value: 0x7f0a0078
            public const int disableHome = 2131361912;
            
            // aapt resource value: 0x7f0a0079
            public const int drawingView = 2131361913;
            
            // aapt resource value: 0x7f0a007a
            public const int editContainer = 2131361914;
            
            // aapt resource value: 0x7f0a007b
            public const int editScreenshot = 2131361915;
            
            // aapt resource value: 0x7f0a007c
            public const int edit_query = 2131361916;
            
            // aapt resource value: 0x7f0a007d
            public const int email = 2131361917;
            
            // aapt resource value: 0x7f0a007e
            public const int end = 2131361918;
            
            // aapt resource value: 0x7f0a007f
            public const int end_padder = 2131361919;
            
            // aapt resource value: 0x7f0a0080
            public const int enterAlways = 2131361920;
            
            // aapt resource value: 0x7f0a0081
            public const int enterAlwaysCollapsed = 2131361921;
            
            // aapt resource value: 0x7f0a0082
            public const int errorContainer = 2131361922;
            
            // aapt resource value: 0x7f0a0083
            public const int errorInfo = 2131361923;
            
            // aapt resource value: 0x7f0a0084
            public const int errorTextView = 2131361924;
            
            // aapt resource value: 0x7f0a0085
            public const int exitUntilCollapsed = 2131361925;
            
            // aapt resource value: 0x7f0a0086
            public const int expand_activities_button = 2131361926;
            
            // aapt resource value: 0x7f0a0087
            public const int expanded_menu = 2131361927;
            
            // aapt resource value: 0x7f0a0088
            public const int fill = 2131361928;
            
            // aapt resource value: 0x7f0a0089
            public const int fill_horizontal = 2131361929;
            
            // aapt resource value: 0x7f0a008a
            public const int fill_vertical = 2131361930;
            
            // aapt resource value: 0x7f0a008b
            public const int filled = 2131361931;
            
            // aapt resource value: 0x7f0a008c
            public const int fingerprint_description = 2131361932;
            
            // aapt resource value: 0x7f0a008d
            public const int fingerprint_error = 2131361933;
            
            // aapt resource value: 0x7f0a008e
            public const int fingerprint_icon = 2131361934;
            
            // aapt resource value: 0x7f0a008f
            public const int fingerprint_subtitle = 2131361935;
            
            // aapt resource value: 0x7f0a0090
            public const int @fixed = 2131361936;
            
            // aapt resource value: 0x7f0a0091
            public const int flyoutcontent_appbar = 2131361937;
            
            // aapt resource value: 0x7f0a0092
            public const int forever = 2131361938;
            
            // aapt resource value: 0x7f0a0093
            public const int fragment_container_view_tag = 2131361939;
            
            // aapt resource value: 0x7f0a0002
            public const int FUNCTION = 2131361794;
            
            // aapt resource value: 0x7f0a0094
            public const int ghost_view = 2131361940;
            
            // aapt resource value: 0x7f0a0095
            public const int ghost_view_holder = 2131361941;
            
            // aapt resource value: 0x7f0a0096
            public const int green = 2131361942;
            
            // aapt resource value: 0x7f0a0097
            public const int group_divider = 2131361943;
            
            // aapt resource value: 0x7f0a0098
            public const int highLevelGroup = 2131361944;
            
            // aapt resource value: 0x7f0a0099
            public const int home = 2131361945;
            
            // aapt resource value: 0x7f0a009a
            public const int homeAsUp = 2131361946;
            
            // aapt resource value: 0x7f0a009b
            public const int icon = 2131361947;
            
            // aapt resource value: 0x7f0a009c
            public const int icon_frame = 2131361948;
            
            // aapt resource value: 0x7f0a009d
            public const int icon_group = 2131361949;
            
            // aapt resource value: 0x7f0a009e
            public const int icon_only = 2131361950;
            
            // aapt resource value: 0x7f0a009f
            public const int ifRoom = 2131361951;
            
            // aapt resource value: 0x7f0a00a0
            public const int image = 2131361952;
            
            // aapt resource value: 0x7f0a00a1
            public const int imageContainer = 2131361953;
            
            // aapt resource value: 0x7f0a00a2
            public const int info = 2131361954;
            
            // aapt resource value: 0x7f0a00a3
            public const int inputEdit = 2131361955;
            
            // aapt resource value: 0x7f0a00a4
            public const int issueTypesPanel = 2131361956;
            
            // aapt resource value: 0x7f0a00a5
            public const int italic = 2131361957;
            
            // aapt resource value: 0x7f0a00a6
            public const int item_touch_helper_previous_elevation = 2131361958;
            
            // aapt resource value: 0x7f0a00a7
            public const int labeled = 2131361959;
            
            // aapt resource value: 0x7f0a00a8
            public const int labels = 2131361960;
            
            // aapt resource value: 0x7f0a00a9
            public const int largeLabel = 2131361961;
            
            // aapt resource value: 0x7f0a00aa
            public const int left = 2131361962;
            
            // aapt resource value: 0x7f0a00ab
            public const int light = 2131361963;
            
            // aapt resource value: 0x7f0a00ac
            public const int line1 = 2131361964;
            
            // aapt resource value: 0x7f0a00ad
            public const int line3 = 2131361965;
            
            // aapt resource value: 0x7f0a00ae
            public const int list = 2131361966;
            
            // aapt resource value: 0x7f0a00af
            public const int listMode = 2131361967;
            
            // aapt resource value: 0x7f0a00b0
            public const int list_item = 2131361968;
            
            // aapt resource value: 0x7f0a00b1
            public const int loadingContainer = 2131361969;
            
            // aapt resource value: 0x7f0a00b2
            public const int loadingLabel = 2131361970;
            
            // aapt resource value: 0x7f0a00b3
            public const int lowLevelGroup = 2131361971;
            
            // aapt resource value: 0x7f0a00b4
            public const int main_appbar = 2131361972;
            
            // aapt resource value: 0x7f0a00b5
            public const int main_tablayout = 2131361973;
            
            // aapt resource value: 0x7f0a00b6
            public const int main_toolbar = 2131361974;
            
            // aapt resource value: 0x7f0a00b7
            public const int main_viewpager = 2131361975;
            
            // aapt resource value: 0x7f0a00b8
            public const int masked = 2131361976;
            
            // aapt resource value: 0x7f0a00ba
            public const int mdtp_ampm_layout = 2131361978;
            
            // aapt resource value: 0x7f0a00b9
            public const int mdtp_am_label = 2131361977;
            
            // aapt resource value: 0x7f0a00bb
            public const int mdtp_animator = 2131361979;
            
            // aapt resource value: 0x7f0a00bc
            public const int mdtp_cancel = 2131361980;
            
            // aapt resource value: 0x7f0a00bd
            public const int mdtp_center_view = 2131361981;
            
            // aapt resource value: 0x7f0a00be
            public const int mdtp_date_picker_day = 2131361982;
            
            // aapt resource value: 0x7f0a00bf
            public const int mdtp_date_picker_header = 2131361983;
            
            // aapt resource value: 0x7f0a00c0
            public const int mdtp_date_picker_month = 2131361984;
            
            // aapt resource value: 0x7f0a00c1
            public const int mdtp_date_picker_month_and_day = 2131361985;
            
            // aapt resource value: 0x7f0a00c2
            public const int mdtp_date_picker_year = 2131361986;
            
            // aapt resource value: 0x7f0a00c3
            public const int mdtp_day_picker_selected_date_layout = 2131361987;
            
            // aapt resource value: 0x7f0a00c4
            public const int mdtp_done_background = 2131361988;
            
            // aapt resource value: 0x7f0a00c5
            public const int mdtp_hour_space = 2131361989;
            
            // aapt resource value: 0x7f0a00c6
            public const int mdtp_hours = 2131361990;
            
            // aapt resource value: 0x7f0a00c7
            public const int mdtp_minutes = 2131361991;
            
            // aapt resource value: 0x7f0a00c8
            public const int mdtp_minutes_space = 2131361992;
            
            // aapt resource value: 0x7f0a00c9
            public const int mdtp_month_text_view = 2131361993;
            
            // aapt resource value: 0x7f0a00ca
            public const int mdtp_next_month_arrow = 2131361994;
            
            // aapt resource value: 0x7f0a00cb
            public const int mdtp_ok = 2131361995;
            
            // aapt resource value: 0x7f0a00cc
            public const int mdtp_pm_label = 2131361996;
            
            // aapt resource value: 0x7f0a00cd
            public const int mdtp_previous_month_arrow = 2131361997;
            
            // aapt resource value: 0x7f0a00ce
            public const int mdtp_seconds = 2131361998;
            
            // aapt resource value: 0x7f0a00cf
            public const int mdtp_seconds_space = 2131361999;
            
            // aapt resource value: 0x7f0a00d0
            public const int mdtp_separator = 2131362000;
            
            // aapt resource value: 0x7f0a00d1
            public const int mdtp_separator_seconds = 2131362001;
            
            // aapt resource value: 0x7f0a00d2
            public const int mdtp_time_display = 2131362002;
            
            // aapt resource value: 0x7f0a00d3
            public const int mdtp_time_display_background = 2131362003;
            
            // aapt resource value: 0x7f0a00d4
            public const int mdtp_time_picker = 2131362004;
            
            // aapt resource value: 0x7f0a00d5
            public const int mdtp_time_picker_dialog = 2131362005;
            
            // aapt resource value: 0x7f0a00d6
            public const int mdtp_time_picker_header = 2131362006;
            
            // aapt resource value: 0x7f0a00d7
            public const int media_actions = 2131362007;
            
            // aapt resource value: 0x7f0a00d8
            public const int message = 2131362008;
            
            // aapt resource value: 0x7f0a0003
            public const int META = 2131361795;
            
            // aapt resource value: 0x7f0a00d9
            public const int middle = 2131362009;
            
            // aapt resource value: 0x7f0a00da
            public const int middleLevelGroup = 2131362010;
            
            // aapt resource value: 0x7f0a00db
            public const int mini = 2131362011;
            
            // aapt resource value: 0x7f0a00dc
            public const int mtrl_child_content_container = 2131362012;
            
            // aapt resource value: 0x7f0a00dd
            public const int mtrl_internal_children_alpha_tag = 2131362013;
            
            // aapt resource value: 0x7f0a00de
            public const int multiply = 2131362014;
            
            // aapt resource value: 0x7f0a00df
            public const int nav_controller_view_tag = 2131362015;
            
            // aapt resource value: 0x7f0a00e0
            public const int navigation_header_container = 2131362016;
            
            // aapt resource value: 0x7f0a00e1
            public const int negativeButton = 2131362017;
            
            // aapt resource value: 0x7f0a00e2
            public const int never = 2131362018;
            
            // aapt resource value: 0x7f0a00e3
            public const int none = 2131362019;
            
            // aapt resource value: 0x7f0a00e4
            public const int normal = 2131362020;
            
            // aapt resource value: 0x7f0a00e5
            public const int notification_background = 2131362021;
            
            // aapt resource value: 0x7f0a00e6
            public const int notification_main_column = 2131362022;
            
            // aapt resource value: 0x7f0a00e7
            public const int notification_main_column_container = 2131362023;
            
            // aapt resource value: 0x7f0a00e8
            public const int off = 2131362024;
            
            // aapt resource value: 0x7f0a00e9
            public const int on = 2131362025;
            
            // aapt resource value: 0x7f0a00ea
            public const int outline = 2131362026;

            // aapt resource value: 0x7f0a00eb
            public const int parallax = 2131362027;

            // aapt resource value: 0x7f0a00ec
            public const int parentPanel = 2131362028;

            // aapt resource value: 0x7f0a00ed
            public const int parent_matrix = 2131362029;

            // aapt resource value: 0x7f0a00ee
            public const int pin = 2131362030;

            // aapt resource value: 0x7f0a00ef
            public const int positiveButton = 2131362031;

            // aapt resource value: 0x7f0a00f0
            public const int progressBar = 2131362032;

            // aapt resource value: 0x7f0a00f1
            public const int progress_circular = 2131362033;

            // aapt resource value: 0x7f0a00f2
            public const int progress_horizontal = 2131362034;

            // aapt resource value: 0x7f0a00f3
            public const int radio = 2131362035;

            // aapt resource value: 0x7f0a00f4
            public const int recycler_view = 2131362036;

            // aapt resource value: 0x7f0a00f5
            public const int red = 2131362037;

            // aapt resource value: 0x7f0a00f6
            public const int removeScreenshot = 2131362038;

            // aapt resource value: 0x7f0a00f7
            public const int requestEmailContainer = 2131362039;

            // aapt resource value: 0x7f0a00f8
            public const int requestEmailLabel = 2131362040;

            // aapt resource value: 0x7f0a00f9
            public const int retry = 2131362041;

            // aapt resource value: 0x7f0a00fa
            public const int right = 2131362042;

            // aapt resource value: 0x7f0a00fb
            public const int right_icon = 2131362043;

            // aapt resource value: 0x7f0a00fc
            public const int right_side = 2131362044;

            // aapt resource value: 0x7f0a00fd
            public const int save_non_transition_alpha = 2131362045;

            // aapt resource value: 0x7f0a00fe
            public const int save_overlay_view = 2131362046;

            // aapt resource value: 0x7f0a00ff
            public const int screen = 2131362047;

            // aapt resource value: 0x7f0a0100
            public const int screenshot = 2131362048;

            // aapt resource value: 0x7f0a0101
            public const int screenshotContainer = 2131362049;

            // aapt resource value: 0x7f0a0102
            public const int scroll = 2131362050;

            // aapt resource value: 0x7f0a0103
            public const int scrollIndicatorDown = 2131362051;

            // aapt resource value: 0x7f0a0104
            public const int scrollIndicatorUp = 2131362052;

            // aapt resource value: 0x7f0a0105
            public const int scrollView = 2131362053;

            // aapt resource value: 0x7f0a0106
            public const int scrollable = 2131362054;

            // aapt resource value: 0x7f0a0107
            public const int search_badge = 2131362055;

            // aapt resource value: 0x7f0a0108
            public const int search_bar = 2131362056;

            // aapt resource value: 0x7f0a0109
            public const int search_button = 2131362057;

            // aapt resource value: 0x7f0a010a
            public const int search_close_btn = 2131362058;

            // aapt resource value: 0x7f0a010b
            public const int search_edit_frame = 2131362059;

            // aapt resource value: 0x7f0a010c
            public const int search_go_btn = 2131362060;

            // aapt resource value: 0x7f0a010d
            public const int search_mag_icon = 2131362061;

            // aapt resource value: 0x7f0a010e
            public const int search_plate = 2131362062;

            // aapt resource value: 0x7f0a010f
            public const int search_src_text = 2131362063;

            // aapt resource value: 0x7f0a0110
            public const int search_voice_btn = 2131362064;

            // aapt resource value: 0x7f0a0113
            public const int select_dialog_listview = 2131362067;

            // aapt resource value: 0x7f0a0111
            public const int seekbar = 2131362065;

            // aapt resource value: 0x7f0a0112
            public const int seekbar_value = 2131362066;

            // aapt resource value: 0x7f0a0114
            public const int selected = 2131362068;

            // aapt resource value: 0x7f0a0115
            public const int sendButton = 2131362069;

            // aapt resource value: 0x7f0a0116
            public const int sentIcon = 2131362070;

            // aapt resource value: 0x7f0a0117
            public const int shellcontent_appbar = 2131362071;

            // aapt resource value: 0x7f0a0118
            public const int shellcontent_toolbar = 2131362072;

            // aapt resource value: 0x7f0a0004
            public const int SHIFT = 2131361796;

            // aapt resource value: 0x7f0a0119
            public const int shortcut = 2131362073;

            // aapt resource value: 0x7f0a011a
            public const int showCustom = 2131362074;

            // aapt resource value: 0x7f0a011b
            public const int showHome = 2131362075;

            // aapt resource value: 0x7f0a011c
            public const int showTitle = 2131362076;

            // aapt resource value: 0x7f0a011d
            public const int skipButton = 2131362077;

            // aapt resource value: 0x7f0a011e
            public const int sliding_tabs = 2131362078;

            // aapt resource value: 0x7f0a011f
            public const int smallLabel = 2131362079;

            // aapt resource value: 0x7f0a0120
            public const int snackbar_action = 2131362080;

            // aapt resource value: 0x7f0a0121
            public const int snackbar_text = 2131362081;

            // aapt resource value: 0x7f0a0122
            public const int snap = 2131362082;

            // aapt resource value: 0x7f0a0123
            public const int snapMargins = 2131362083;

            // aapt resource value: 0x7f0a0124
            public const int spacer = 2131362084;

            // aapt resource value: 0x7f0a0125
            public const int special_effects_controller_view_tag = 2131362085;

            // aapt resource value: 0x7f0a0126
            public const int spinner = 2131362086;

            // aapt resource value: 0x7f0a0127
            public const int split_action_bar = 2131362087;

            // aapt resource value: 0x7f0a0128
            public const int src_atop = 2131362088;

            // aapt resource value: 0x7f0a0129
            public const int src_in = 2131362089;

            // aapt resource value: 0x7f0a012a
            public const int src_over = 2131362090;

            // aapt resource value: 0x7f0a012b
            public const int standard = 2131362091;

            // aapt resource value: 0x7f0a012c
            public const int start = 2131362092;

            // aapt resource value: 0x7f0a012d
            public const int status_bar_latest_event_content = 2131362093;

            // aapt resource value: 0x7f0a012e
            public const int stretch = 2131362094;

            // aapt resource value: 0x7f0a012f
            public const int submenuarrow = 2131362095;

            // aapt resource value: 0x7f0a0130
            public const int submit_area = 2131362096;

            // aapt resource value: 0x7f0a0131
            public const int subtitle = 2131362097;

            // aapt resource value: 0x7f0a0132
            public const int summary = 2131362098;

            // aapt resource value: 0x7f0a0133
            public const int switchWidget = 2131362099;

            // aapt resource value: 0x7f0a0005
            public const int SYM = 2131361797;

            // aapt resource value: 0x7f0a0134
            public const int tabMode = 2131362100;

            // aapt resource value: 0x7f0a0135
            public const int tag_accessibility_actions = 2131362101;

            // aapt resource value: 0x7f0a0136
            public const int tag_accessibility_clickable_spans = 2131362102;

            // aapt resource value: 0x7f0a0137
            public const int tag_accessibility_heading = 2131362103;

            // aapt resource value: 0x7f0a0138
            public const int tag_accessibility_pane_title = 2131362104;

            // aapt resource value: 0x7f0a0139
            public const int tag_screen_reader_focusable = 2131362105;

            // aapt resource value: 0x7f0a013a
            public const int tag_transition_group = 2131362106;

            // aapt resource value: 0x7f0a013b
            public const int tag_unhandled_key_event_manager = 2131362107;

            // aapt resource value: 0x7f0a013c
            public const int tag_unhandled_key_listeners = 2131362108;

            // aapt resource value: 0x7f0a013d
            public const int text = 2131362109;

            // aapt resource value: 0x7f0a013e
            public const int text2 = 2131362110;

            // aapt resource value: 0x7f0a013f
            public const int textContainer = 2131362111;

            // aapt resource value: 0x7f0a0140
            public const int textSpacerNoButtons = 2131362112;

            // aapt resource value: 0x7f0a0141
            public const int textSpacerNoTitle = 2131362113;

            // aapt resource value: 0x7f0a0142
            public const int textStart = 2131362114;

            // aapt resource value: 0x7f0a0143
            public const int text_input_password_toggle = 2131362115;

            // aapt resource value: 0x7f0a0144
            public const int textinput_counter = 2131362116;

            // aapt resource value: 0x7f0a0145
            public const int textinput_error = 2131362117;

            // aapt resource value: 0x7f0a0146
            public const int textinput_helper_text = 2131362118;

            // aapt resource value: 0x7f0a0147
            public const int time = 2131362119;
            
            // aapt resource value: 0x7f0a0148
            public const int title = 2131362120;
            
            // aapt resource value: 0x7f0a0149
            public const int titleDividerNoCustom = 2131362121;
            
            // aapt resource value: 0x7f0a014a
            public const int title_template = 2131362122;
            
            // aapt resource value: 0x7f0a014b
            public const int toolbar = 2131362123;
            
            // aapt resource value: 0x7f0a014c
            public const int top = 2131362124;
            
            // aapt resource value: 0x7f0a014d
            public const int topLevelContainer = 2131362125;
            
            // aapt resource value: 0x7f0a014e
            public const int topPanel = 2131362126;
            
            // aapt resource value: 0x7f0a014f
            public const int touch_outside = 2131362127;
            
            // aapt resource value: 0x7f0a0150
            public const int transition_current_scene = 2131362128;
            
            // aapt resource value: 0x7f0a0151
            public const int transition_layout_save = 2131362129;
            
            // aapt resource value: 0x7f0a0152
            public const int transition_position = 2131362130;
            
            // aapt resource value: 0x7f0a0153
            public const int transition_scene_layoutid_cache = 2131362131;
            
            // aapt resource value: 0x7f0a0154
            public const int transition_transform = 2131362132;
            
            // aapt resource value: 0x7f0a0155
            public const int @unchecked = 2131362133;
            
            // aapt resource value: 0x7f0a0156
            public const int uniform = 2131362134;
            
            // aapt resource value: 0x7f0a0157
            public const int unlabeled = 2131362135;
            
            // aapt resource value: 0x7f0a0158
            public const int up = 2131362136;
            
            // aapt resource value: 0x7f0a0159
            public const int useLogo = 2131362137;
            
            // aapt resource value: 0x7f0a015a
            public const int version = 2131362138;
            
            // aapt resource value: 0x7f0a015b
            public const int versionChangedInfo = 2131362139;
            
            // aapt resource value: 0x7f0a015c
            public const int view_offset_helper = 2131362140;
            
            // aapt resource value: 0x7f0a015d
            public const int view_tree_lifecycle_owner = 2131362141;
            
            // aapt resource value: 0x7f0a015e
            public const int view_tree_saved_state_registry_owner = 2131362142;
            
            // aapt resource value: 0x7f0a015f
            public const int view_tree_view_model_store_owner = 2131362143;
            
            // aapt resource value: 0x7f0a0160
            public const int visible = 2131362144;
            
            // aapt resource value: 0x7f0a0161
            public const int visible_removing_fragment_view_tag = 2131362145;
            
            // aapt resource value: 0x7f0a0162
            public const int wide = 2131362146;
            
            // aapt resource value: 0x7f0a0163
            public const int withText = 2131362147;
            
            // aapt resource value: 0x7f0a0164
            public const int wrap_content = 2131362148;
            
            // aapt resource value: 0x7f0a0165
            public const int yellow = 2131362149;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
    }
}
#pragma warning restore 1591
