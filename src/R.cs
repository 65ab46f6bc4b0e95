/// <summary>
/// This class contains the static R elements.
/// </summary>
public class R {

    /// <summary>
    /// Class with the scenes.
    /// </summary>
    public static class Scene {
        /// <summary>
        /// Each of these is a const, so its text is compiled into every caller, and callers in
        /// other assemblies see a changed value only after they are rebuilt. If passed to Unity's
        /// scene loading by name, each value must match the name of a scene in the build.
        /// </summary>
        public const string main = "main";
        public const string editor = "editor";
        /// <summary>
        /// mainMobile is a separate scene name from main.
        /// </summary>
        public const string mainMobile = "mainMobile";
    }

    /// <summary>
    /// Class with the layers.
    /// </summary>
    public static class Layer {
        /// <summary>
        /// These values match Unity's built-in layer names, so they can be given to
        /// LayerMask.NameToLayer, which returns -1 for a name that has no layer.
        /// </summary>
        public const string Default = "Default";
        public const string TransparentFX = "TransparentFX";
        /// <summary>
        /// This is the only value in R that differs from its identifier, because the Unity layer
        /// name contains a space and a C# identifier cannot.
        /// </summary>
        public const string IgnoreRaycast = "Ignore Raycast";
        public const string Water = "Water";
        public const string UI = "UI";
    }

    /// <summary>
    /// Class with the sorting layers.
    /// </summary>
    public static class SortingLayer {
        /// <summary>
        /// The single entry is Unity's built-in sorting layer.
        /// </summary>
        public const string Default = "Default";
    }

    /// <summary>
    /// Class with the project tags.
    /// </summary>
    public static class Tag {
        /// <summary>
        /// These values are Unity's built-in tag names, and tag comparisons such as CompareTag need
        /// the exact spelling, including case.
        /// </summary>
        public const string Untagged = "Untagged";
        public const string Respawn = "Respawn";
        public const string Finish = "Finish";
        public const string EditorOnly = "EditorOnly";
        public const string MainCamera = "MainCamera";
        public const string Player = "Player";
        public const string GameController = "GameController";
    }

    /// <summary>
    /// Class with the localizable texts.
    /// </summary>
    public static class Locale {
        /// <summary>
        /// Each locale value equals its identifier and serves as a lookup key for localized text;
        /// MobileTutorial passes R.Locale.tutorial_end_tutorial to ChangePopupId. Renaming a value
        /// also means updating the locale data that uses the old key.
        /// </summary>
        public const string ui_hotspot = "ui_hotspot";
        public const string ui_new = "ui_new";
        public const string ui_edit = "ui_edit";
        public const string ui_view = "ui_view";
        public const string ui_remove = "ui_remove";
        public const string ui_accept = "ui_accept";
        public const string ui_cancel = "ui_cancel";
        public const string ui_size = "ui_size";
        public const string ui_set = "ui_set";
        public const string ui_preview = "ui_preview";
        public const string ui_position = "ui_position";
        public const string ui_rotation = "ui_rotation";
        public const string ui_rotation_view = "ui_rotation_view";
        public const string ui_initial = "ui_initial";
        public const string ui_end = "ui_end";
        public const string ui_share = "ui_share";
        public const string ui_panorama_singular = "ui_panorama_singular";
        public const string ui_panorama_plural = "ui_panorama_plural";
        public const string ui_free_route = "ui_free_route";
        public const string ui_thematic_route_singular = "ui_thematic_route_singular";
        public const string ui_thematic_route_plural = "ui_thematic_route_plural";
        public const string ui_open_app_button_man_aula_virtual = "ui_open_app_button_man_aula_virtual";
        public const string error_no_connection = "error_no_connection";
        public const string home_description = "home_description";
        public const string home_free = "home_free";
        public const string course_exit = "course_exit";
        public const string app_exit = "app_exit";
        public const string hotspot_room = "hotspot_room";
        public const string hotspot_showcase_link_info = "hotspot_showcase_link_info";
        public const string hotspot_explore = "hotspot_explore";
        public const string editor_hotspot_selected = "editor_hotspot_selected";
        public const string editor_hotspot_select_initial_position = "editor_hotspot_select_initial_position";
        public const string editor_hotspot_select_end_position = "editor_hotspot_select_end_position";
        public const string editor_hotspot_select_size = "editor_hotspot_select_size";
        public const string editor_hotspot_edit_position = "editor_hotspot_edit_position";
        public const string editor_position_select_initial = "editor_position_select_initial";
        public const string editor_position_select_end = "editor_position_select_end";
        public const string editor_position_edit_position = "editor_position_edit_position";
        public const string editor_rotation_select_initial = "editor_rotation_select_initial";
        public const string editor_rotation_select_end = "editor_rotation_select_end";
        /// <summary>
        /// ManPanoramaEditorViewer passes this same key as a string literal rather than through
        /// this constant, so a change here must be copied there as well.
        /// </summary>
        public const string editor_initializing = "editor_initializing";
        public const string editor_busy = "editor_busy";
        public const string editor_loading = "editor_loading";
        public const string editor_poi = "editor_poi";

        /// <summary>
        /// The analytics, social, webview and search keys below are grouped only by prefix; any key
        /// can be looked up like every other locale key.
        /// </summary>
        public const string analytics_type = "analytics_type";
        public const string analytics_room = "analytics_room";
        public const string analytics_poi = "analytics_poi";
        public const string analytics_share = "analytics_share";
        public const string analytics_search = "analytics_search";
        public const string analytics_ceres = "analytics_ceres";

        public const string social_fb_title = "social_fb_title";
        public const string social_room = "social_room";
        public const string social_poi = "social_poi";
        public const string social_ceres = "social_ceres";

        public const string webview_domain_error = "webview_domain_error";

        public const string search_min_query_error = "search_min_query_error";
        /// <summary>
        /// The two navigation levels are separate keys, level 01 and level 02.
        /// </summary>
        public const string search_navigation_level_01 = "search_navigation_level_01";
        public const string search_navigation_level_02 = "search_navigation_level_02";
        public const string search_input_placeholder = "search_input_placeholder";
        public const string search_advanced = "search_advanced";
        public const string search_none = "search_none";
        public const string search_results = "search_results";
        public const string search_start = "search_start";
        public const string search_end = "search_end";
        public const string search_previous = "search_previous";
        public const string search_next = "search_next";
        public const string search_ellipse = "search_ellipse";

        /// <summary>
        /// The step keys run from 01 to 06, each with a title and text. Step 02 has no subtext key,
        /// and step 03 alone has a second subtext.
        /// </summary>
        public const string tutorial_welcome = "tutorial_welcome";
        public const string tutorial_start = "tutorial_start";
        public const string tutorial_step_01_title = "tutorial_step_01_title";
        public const string tutorial_step_01_text = "tutorial_step_01_text";
        public const string tutorial_step_01_subtext = "tutorial_step_01_subtext";
        public const string tutorial_step_02_title = "tutorial_step_02_title";
        public const string tutorial_step_02_text = "tutorial_step_02_text";
        public const string tutorial_step_03_title = "tutorial_step_03_title";
        public const string tutorial_step_03_text = "tutorial_step_03_text";
        public const string tutorial_step_03_subtext = "tutorial_step_03_subtext";
        public const string tutorial_step_03_subtext2 = "tutorial_step_03_subtext2";
        public const string tutorial_step_04_title = "tutorial_step_04_title";
        public const string tutorial_step_04_text = "tutorial_step_04_text";
        public const string tutorial_step_04_subtext = "tutorial_step_04_subtext";
        public const string tutorial_step_05_title = "tutorial_step_05_title";
        public const string tutorial_step_05_text = "tutorial_step_05_text";
        public const string tutorial_step_05_subtext = "tutorial_step_05_subtext";
        public const string tutorial_step_06_title = "tutorial_step_06_title";
        public const string tutorial_step_06_text = "tutorial_step_06_text";
        public const string tutorial_step_06_subtext = "tutorial_step_06_subtext";
        public const string tutorial_next = "tutorial_next";
        public const string tutorial_skip = "tutorial_skip";
        /// <summary>
        /// MobileTutorial switches the skip button to this key on the last page; tutorial_end is a
        /// separate key.
        /// </summary>
        public const string tutorial_end_tutorial = "tutorial_end_tutorial";
        public const string tutorial_end = "tutorial_end";

        public const string about_title = "about_title";
        public const string about_description = "about_description";

    }

    /// <summary>
    /// Class with the paths.
    /// </summary>
    public static class Path {
        /// <summary>
        /// Each value is its identifier's own text, not an address.
        /// </summary>
        public const string site_endpoint = "site_endpoint";
        public const string api_endpoint = "api_endpoint";
        public const string api_token_endpoint = "api_token_endpoint";
        public const string api_data_endpoint = "api_data_endpoint";
        /// <summary>
        /// api_data_full_endpoint is a separate key from api_data_endpoint.
        /// </summary>
        public const string api_data_full_endpoint = "api_data_full_endpoint";
        public const string api_showcase_endpoint = "api_showcase_endpoint";
        public const string api_panorama_endpoint = "api_panorama_endpoint";
        /// <summary>
        /// api_panorama_plain_endpoint is a separate key from api_panorama_endpoint.
        /// </summary>
        public const string api_panorama_plain_endpoint = "api_panorama_plain_endpoint";
        public const string api_poi_type_endpoint = "api_poi_type_endpoint";
        public const string api_panorama_poi_endpoint = "api_panorama_poi_endpoint";
        public const string api_poi_search_endpoint = "api_poi_search_endpoint";
        public const string api_poi_endpoint = "api_poi_endpoint";
        public const string free_link = "free_link";
        public const string route_link = "route_link";
    }

    /// <summary>
    /// Class with the vars.
    /// </summary>
    public static class Var {
        /// <summary>
        /// The rotation and zoom keys come in pairs: a speed key and a key for the animation time.
        /// </summary>
        public const string panorama_rotation_speed = "panorama_rotation_speed";
        public const string panorama_rotation_anim_time = "panorama_rotation_anim_time";
        public const string panorama_zoom_speed = "panorama_zoom_speed";
        public const string panorama_zoom_anim_time = "panorama_zoom_anim_time";
        public const string panorama_limit_horizontal_axis = "panorama_limit_horizontal_axis";
        public const string panorama_horizontal_range = "panorama_horizontal_range";
        public const string panorama_limit_vertical_axis = "panorama_limit_vertical_axis";
        /// <summary>
        /// The vertical range has separate mobile and web keys, while the horizontal range has one
        /// key.
        /// </summary>
        public const string panorama_vertical_range_mobile = "panorama_vertical_range_mobile";
        public const string panorama_vertical_range_web = "panorama_vertical_range_web";
        public const string panorama_limit_zoom = "panorama_limit_zoom";
        public const string panorama_zoom_range = "panorama_zoom_range";
        public const string panorama_invert_horizontal_axis = "panorama_invert_horizontal_axis";
        public const string panorama_invert_vertical_axis = "panorama_invert_vertical_axis";
        /// <summary>
        /// The axis inversion keys have separate mobile variants for both axes.
        /// </summary>
        public const string panorama_invert_horizontal_axis_mobile = "panorama_invert_horizontal_axis_mobile";
        public const string panorama_invert_vertical_axis_mobile = "panorama_invert_vertical_axis_mobile";
        public const string panorama_rotated = "panorama_rotated";
        /// <summary>
        /// There is one tracking code key per platform group: Android, iOS and every other
        /// platform.
        /// </summary>
        public const string google_analytics_android_tracking_code = "google_analytics_android_tracking_code";
        public const string google_analytics_ios_tracking_code = "google_analytics_ios_tracking_code";
        public const string google_analytics_other_tracking_code = "google_analytics_other_tracking_code";
        public const string custom_scheme_free = "custom_scheme_free";
        public const string custom_scheme_route = "custom_scheme_route";
        /// <summary>
        /// Android uses a package name and iOS an identifier, and each has its own URL scheme key.
        /// </summary>
        public const string android_package_name = "android_package_name";
        public const string android_url_scheme = "android_url_scheme";
        public const string ios_identifier = "ios_identifier";
        public const string ios_url_scheme = "ios_url_scheme";
        public const string man_webgl_url = "man_webgl_url";
        public const string app_target = "app_target";
        public const string is_galaxy = "is_galaxy";
    }

    /// <summary>
    /// Class with the configuration settings.
    /// </summary>
    public static class Setting {
        /// <summary>
        /// Each setting key equals its identifier.
        /// </summary>
        public const string cursor = "cursor";
        public const string resolution = "resolution";
        public const string fullscreen = "fullscreen";
        /// <summary>
        /// preferredRefreshRate is the only camel-case setting key, so code looking it up must
        /// match that case.
        /// </summary>
        public const string preferredRefreshRate = "preferredRefreshRate";
        public const string quality = "quality";
    }
}
