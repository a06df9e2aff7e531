using UnityEngine;

public sealed class UIBillboard : MonoBehaviour
{
    private Camera targetCamera;
    private Transform cameraTr;

    private void Awake()
    {
        // 여러 카메라가 렌더링될 때 UI가 꼬일 수 있으니 주의할 것.
        targetCamera = Camera.allCameras.Length > 0 ? Camera.allCameras[0] : null;
        if (targetCamera)
            cameraTr = targetCamera.transform;
    }

    private void Start()
    {
        // 첫 프레임에 회전된 상태로 보이지 않게, 시작 시 카메라 방향을 바라보도록 한다.
        UpdateTransform();
    }

    private void OnEnable()
    {
        UpdateTransform();
    }
    
    private void Update()
    {
        UpdateTransform();
    }

    private void UpdateTransform()
    {
        if (cameraTr != null)
        {
	        var directionToCamera = cameraTr.position - transform.position;
	        directionToCamera.x = 0;
	        transform.forward = -directionToCamera.normalized;
        }
    }
}
