
/*
 * Unity test component that, when the scene starts, asks the shared DataSourceProxy for the
 * "video" CMS module and logs the error text, the returned module and the item count of its first
 * sub-module. The string fields hold sample request URLs for module, detail, hot-word, search and
 * payment endpoints.
 */
using Newtonsoft.Json;

using DataSource;
using DataSource.HttpCache;

using UnityEngine;
using UnityEngine.UI;

using Executors;
using System;

public class DataSourceProxyTest : MonoBehaviour {
	private static DataSourceProxy.RequestCmsDataInfoCompletion<CmsModuleInfo> dc;
	/// <summary>
	/// Each sample URL carries the same common query parameters, such as lg, superProjectId, ts and
	/// gt, and differs in its path and its endpoint-specific parameters.
	/// </summary>
	string dataSourceProxyTestUrl = "http://cms.example/api/v1/modules/box_gallery?lg=zh&superProjectId=14&pm=SM-N9008&di=f_f_f_f_ffff_f_f_f_f_f_f&sv=5.0&an=Android_3D%20%E5%9B%BE%E5%BA%93&ci=14&av=1.2.0&gt=dc91ce368588645a39fb8b457bc08193a48e9a9b&ts=1446193187922";

	string gameListSourceProxyTestUrl = "http://cms.example/api/v1/modules/game?lg=zh&pm=iPhone5,3&di=3_1_1856_17160_2015_10_12_16_27_10_768&sv=8.3&an=3D_Box_Controller&av=1.8.13&superProjectId=5&ci=6&ts=1448418248&gt=29310934b0f8cce4690f3e9fded7c81432db89e9";
	string appListInfoSourceProxyTextUrl = "http://cms.example/api/v1/modules/app?lg=zh&pm=iPhone5,3&di=3_1_1856_17160_2015_10_12_16_27_10_768&sv=8.3&an=3D_Box_Controller&av=1.8.13&superProjectId=5&ci=6&ts=1448418510&gt=ded05422024bc43b8f16aa92e042c7f457b9286e";
	string appClassifyInfoSourceProxyTestUrl = "http://cms.example/api/v1/modules/gamesort?lg=zh&pm=iPhone5,4&di=3_1_1856_17160_2015_10_12_16_27_10_768&sv=8.4.1&an=3D_Box_Controller&av=1.8.13&superProjectId=5&ci=6&ts=1448536410&gt=07857c75438988cafeba3fef965d17295db15b3c";
	string gameDetailInfoSourceProxyTestUYrl = "http://cms.example/api/v1/vrs/api/apps/519?lg=zh&pm=iPhone5,3&di=3_1_1856_17160_2015_10_12_16_27_10_768&sv=9.1&an=3D_Box_Controller&av=1.8.13&superProjectId=5&ci=6&ts=1448614659&gt=447d30c2a2f67a76870160bed0ae9e63fde7cf36";
	string vedioDetailInfoSourceProxyTestUrl = "http://cms.example/api/v1/vrs/api/albums/64?lg=zh&pm=iPhone5,3&di=3_1_1856_17160_2015_10_12_16_27_10_768&sv=9.1&an=3D_Box_Controller&av=1.8.13&superProjectId=5&ci=6&ts=1448593809&gt=9385ed6b0d5a8ea3e72ace7681a7821fc1df6bae";
	string vedeosModuleSourceProxyTestUrl = "http://cms.example/api/v1/modules/video?lg=zh_tw&superProjectId=5&pm=InFocus_M550_3D&di=f_f_f_f_ffff_f_f_f_f_f_f&sv=4.4.4&an=Android_3D%20Launcher&ci=5&av=1.2.0&gt=0b30654312fc99849839a6b91222c8287eea6ebe&ts=1448360906550";
    string videosModuleSourceProxyTestUrl2 = "http://cms.example/api/v1/modules/video?lg=zh_tw&superProjectId=5&pm=InFocus_M550_3D&di=f_f_f_f_ffff_f_f_f_f_f_f&sv=4.4.4&an=Android_3D%20Launcher&ci=5&av=1.2.0&gt=0b30654312fc99849839a6b91222c8287eea6ebe&ts=1448360906550";
    string cmsHotWordsDetailSourceProxyTestUrl = "http://cms.example/api/v1/hotwords/48?sort=common&lg=zh_tw&superProjectId=5&pm=InFocus_M550_3D&di=f_f_f_f_ffff_f_f_f_f_f_f&sv=4.4.4&an=Android_3D%20Launcher&ci=5&av=1.2.0&gt=0b30654312fc99849839a6b91222c8287eea6ebe&ts=1448360906550";
	string detailSearch = "http://cms.example/api/v1/vrs/api/albums/64?lg=zh&pm=iPhone5,3&di=3_1_1856_17160_2015_10_12_16_27_10_768&sv=9.1&an=3D_Box_Controller&av=1.8.13&superProjectId=5&ci=6&ts=1448593809&gt=9385ed6b0d5a8ea3e72ace7681a7821fc1df6bae";
	string detail = "http://cms.example/api/v1/hotwords/48?sort=common&lg=zh_tw&superProjectId=5&pm=InFocus_M550_3D&di=f_f_f_f_ffff_f_f_f_f_f_f&sv=4.4.4&an=Android_3D%20Launcher&ci=5&av=1.2.0&gt=0b30654312fc99849839a6b91222c8287eea6ebe&ts=1448360906550";

	/// <summary>
	/// In the search request, searchKey is percent-encoded, and start and rows select the page of
	/// results.
	/// </summary>
	string searchTestUrl = "http://cms.example/api/v1/vrs/api/search?searchKey=%E5%88%83&start=0&rows=20&lg=zh&pm=iPhone5,3&di=3_1_1856_17160_2015_10_12_16_27_10_768&sv=9.1&an=3D_Box_Controller&av=1.8.13&superProjectId=5&ci=6&ts=1448593809&gt=9385ed6b0d5a8ea3e72ace7681a7821fc1df6bae";
	/// <summary>
	/// The payment and record URLs also add uid and token. The record lists are paged with page and
	/// count.
	/// </summary>
	string presentRecordUrl = "http://cms.example/api/v1/pay/present/get?page=1&&count=3&countryCode=76&lg=zh_tw&superProjectId=5&pm=InFocus_M550_3D&di=f_f_f_f_ffff_f_f_f_f_f_f&sv=4.4.4&an=Android_3D%20Launcher&ci=5&av=1.2.0&gt=0b30654312fc99849839a6b91222c8287eea6ebe&ts=1448360906550&uid=400&token=YOUR_TOKEN";
	string purchaseRecordUrl = "http://cms.example/api/v1/pay/goodsSpend/get?page=1&count=3&lg=zh_tw&superProjectId=5&pm=InFocus_M550_3D&di=f_f_f_f_ffff_f_f_f_f_f_f&sv=4.4.4&an=Android_3D%20Launcher&ci=5&av=1.2.0&gt=0b30654312fc99849839a6b91222c8287eea6ebe&ts=1448360906550&uid=400&token=YOUR_TOKEN";
	string paymentTypeurl = "http://cms.example/api/v1/pay/typePayment/get?currencyId=3&amount=3&lg=zh_tw&superProjectId=5&pm=InFocus_M550_3D&di=f_f_f_f_ffff_f_f_f_f_f_f&sv=4.4.4&an=Android_3D%20Launcher&ci=5&av=1.2.0&gt=0b30654312fc99849839a6b91222c8287eea6ebe&ts=1448360906550&uid=400&token=YOUR_TOKEN";
	string isPurchasedInfoUrl = "http://cms.example/api/v1/pay/checkPermission?productId=68&productType=1&lg=zh_tw&superProjectId=5&pm=InFocus_M550_3D&di=f_f_f_f_ffff_f_f_f_f_f_f&sv=4.4.4&an=Android_3D%20Launcher&ci=5&av=1.2.0&gt=0b30654312fc99849839a6b91222c8287eea6ebe&ts=1448360906550&uid=400&token=YOUR_TOKEN";

	/// <summary>
	/// Unity calls Start once before the first frame. The result comes back through the lambda as a
	/// return code, an error text and the parsed module.
	/// </summary>
	void Start () {

		DataSourceProxy.ShareInstance().requestCmsModuleInfoInfo("video", (int rtn, string errMessage, CmsModuleInfo videoModuleInfo) =>{
			// The count expression gives 0 when the module is null or has no sub-modules, and
			// otherwise the contents count of data[0]; for example, a first sub-module holding 8
			// items logs 8. A null errMessage or module adds empty text to the concatenation.
			BoxLog.debug("The video errMessage is:" + errMessage + "video is :" + videoModuleInfo + "number of list is:" + (videoModuleInfo == null || videoModuleInfo.data.Count == 0 ? 0 : videoModuleInfo.data[0].contents.Count));
		});
		
	}

	/// <summary>
	/// Unity calls Update every frame; it does nothing here.
	/// </summary>
	void Update () {
	
	}
}
