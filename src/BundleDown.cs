/*
 * Checks whether any Addressables content for a fixed list of labels needs downloading, downloads
 * it behind a progress bar, and then calls StartSenceManager.CheckTime. Patch first runs
 * CheckUpdate, which sums every label's pending download size into patchSize. When that sum is
 * zero, Patch goes straight to GoingToStartManager(false). Otherwise it starts one Download
 * coroutine for each label that still has bytes to fetch, then waits on CheckDownload. The
 * Download coroutines write into the shared progress dictionary, and CheckDownload reads it each
 * frame until the sum equals patchSize or every Download has finished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class BundleDown : MonoBehaviour
{
    [SerializeField]
    private Text text_status;
    [SerializeField]
    private GameObject to_progress;

    private Text text_progress;
    [SerializeField]
    private GameObject Obj_progress;
    
    private Slider image_progress;

    [SerializeField]
    private StartSenceManager StartSenceManager;

    // 실제 패치용량
    private long patchSize;

    /// <summary>
    /// Bytes received so far for each label, written by Download and summed by CheckDownload.
    /// Dictionary.Add throws on a duplicate key, so each label can start a Download only once per
    /// lifetime of this component.
    /// </summary>
    Dictionary<string, long> progress = new Dictionary<string, long>();

    // Download coroutines not yet finished. Labels can share bundles, so the bytes they report need
    // not add up to patchSize, and CheckDownload ends when this count is back to zero.
    int downloading;

    private void Awake()
    {
        // The Slider and Text components are cached once, because CheckDownload writes to them
        // every frame.
        image_progress = Obj_progress.GetComponent<Slider>();
        text_progress = to_progress.GetComponent<Text>();
    }

    public void PatchCheck()
    {
        StartCoroutine(Patch());
    }
    // 실제 번들을 다운받는 함수
    IEnumerator Patch()
    {
        // 번들을 다운받기전 label을 획득한다.
        List<string> labels = new List<string> { "Dolphin", "Mantaray", "Tuna", "BlueMariin", "Shark", "Blackhead", "Whale", "Orca", "Numagarei", "Pacificcod", "Bigeyetrevally", "Reddrum", "Puffer", "Video"};
        // label을 통해 최소 하나이상의 번들이 업데이트 되었는지 확인

        yield return StartCoroutine(CheckUpdate(labels));

        // 번들이 업데이트되었을경우 번들의 다운로드 크기만큼 다운로드 시켜줌
        if (patchSize > 0)
        {
            // 리소스를 획득하기 위해 label들을 훑어줌
            to_progress.SetActive(true);
            Obj_progress.SetActive(true);
            text_status.text = "패치 설치 중";
            foreach (string label in labels)
            {
                // 라벨에 해당하는 에셋 번들의 다운로드 용량 획득

                AsyncOperationHandle<long> handle = Addressables.GetDownloadSizeAsync(label);
                yield return handle; // 번들 용량 획득

                // Labels with nothing pending get no Download and no progress entry. The download
                // coroutines are not yielded, so they run side by side while Patch moves on to
                // CheckDownload.
                if (handle.Result != 0)
                {
                    // 다운로드 시작
                    StartCoroutine(Download(label));
                }
                Addressables.Release(handle);
            }

            // 다운로드 현재 진행도를 가시적으로 보여줄 함수 실행
            yield return StartCoroutine(CheckDownload());
        }
        else
        {
            StartCoroutine(GoingToStartManager(false));
        }
        
    }

    /// <summary>
    /// 패치된 번들이 있는지 확인하는 함수
    /// </summary>
    /// <param name="labels">확인가능한 Label 종류</param>
    IEnumerator CheckUpdate(List<string> labels)
    {
        // Reset so that a repeated check does not add to an old total.
        patchSize = 0;
        text_status.text = "패치 파일 확인 중";

        foreach (string key in labels)
        {


            // 각 레이블에 해당하는 번들의 용량을 획득

            AsyncOperationHandle<long> handle = Addressables.GetDownloadSizeAsync(key);
            // Sizes add up across labels; for example, labels needing 100 and 200 bytes give a
            // patchSize of 300.
            yield return handle;
            // 번들의 용량을 다운로드 사이즈에 추가해줌
            patchSize += handle.Result;
            Addressables.Release(handle);
        }
    }

    /// <summary>
    /// 번들 다운로드 함수
    /// </summary>
    IEnumerator Download(string label)
    {
        progress.Add(label, 0);
        downloading++;
        AsyncOperationHandle handle = Addressables.DownloadDependenciesAsync(label);


        // Polls once per frame until Addressables reports the dependencies as downloaded.
        while (!handle.IsDone)
        {
            // 핸들로부터 현재 다운로드된 용량을 계속 갱신해줌
            progress[label] = handle.GetDownloadStatus().DownloadedBytes;
            yield return new WaitForEndOfFrame();
        }
        // 다운로드 완료시 전체 용량으로 만들어줌
        progress[label] = handle.GetDownloadStatus().TotalBytes;
        // The final status is read before Release, because the handle is not used after it is
        // released.
        Addressables.Release(handle);
        downloading--;


    }

    /// <summary>
    /// 번들 다운로드 진행도 보여주기
    /// </summary>

    IEnumerator CheckDownload()
    {
        float total = 0;

        image_progress.value = 0;
        text_progress.text = "0%";


        while (true)
        {
            // 각 Value값들에 해당하는 progress 의 로드 된 용량들을 전부 합침
            total += progress.Sum(tmp => tmp.Value);

            // patchSize is above zero here, because Patch only calls this when it is. For example,
            // 150 of 300 bytes gives a slider value of 0.5 and the text 50%.
            image_progress.value = total / patchSize;
            text_progress.text = string.Format("{0}%", (int)(image_progress.value * 100.0f));

            // 로드된 번들의 용량이 patchSize 값과 일치할 때 실행
            if (total == patchSize || downloading == 0)
            {
                // The loop ends, and scene loading follows, once the summed bytes match patchSize
                // or every Download has finished.
                StartCoroutine(GoingToStartManager(true));
                break;
            }
            // The total is rebuilt from the dictionary on every frame, so it is cleared before the
            // next pass.
            total = 0;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// Both branches show a status, wait three seconds and call CheckTime. Only the patched branch
    /// hides the progress bar and text, since only that path showed them.
    /// </summary>
    IEnumerator GoingToStartManager(bool patch)
    {
        if (!patch)
        {
            text_status.text = "패치 파일 확인 중";
            yield return Misc.YieldInstructionCache.WaitForSeconds(3f);
            text_status.text = "씬 로딩중";
            StartSenceManager.CheckTime();
        }
        else
        {
            text_status.text = "패치 완료 ";
            yield return Misc.YieldInstructionCache.WaitForSeconds(3f);
            text_status.text = "씬 로딩중";
            Obj_progress.SetActive(false);
            to_progress.SetActive(false);
            StartSenceManager.CheckTime();
        }
    }
}
