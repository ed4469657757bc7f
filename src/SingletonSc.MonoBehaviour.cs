using UnityEngine;
 
 
/*제네릭 -- MonoBehaviour 콤포넌트를 상속하는 객체를 찾아서 붙이는 역활을 한다

    //싱클톤 호출을 위한 명령형식
   SingletonSc<두카우_단축이름>.instance

*/
public class SingletonSc<T> : MonoBehaviour 
where T: SingletonSc<T> 
{
   private static T _instance;
   public static T instance
   {
       get{
           
            //맨처음 요청이 들어왔을때
            if(_instance == null)
            {
                T[] instances = GameObject.FindObjectsOfType<T>();

                //이객체가 2개이상 참조된다면 처리를하기위한 명령
                if(instances.Length > 0) { _instance = instances[0]; }
                if(instances.Length > 1){  //인터페이스가 2개이상 있다면
                    if(Misc.yes)
                    {
                        //100번만 수행
                        for(int i = 0; i < 100; i++ )
                        {
                            int n = Misc.n100 % instances.Length;
                            if(instances[n] == _instance) continue;

                            Destroy(instances[n].gameObject);
                            break;
                        }
                    }
                    else{
                         //100번만 수행
                        for(int i = 0; i < 100; i++ )
                        {
                            int n = Misc.n100 % instances.Length;
                            if(instances[n] == _instance) continue;

                            Destroy(_instance.gameObject);
                            _instance = instances[n];
                            break;
                        }
                    }
                  
                }
               //인스턴스를 사용할 준비가 되었다
               if(instances.Length >= 1) { _instance.OnCreated(); }
             
                //현재 씬에서 싱글톤 인터페이스 객체가 없다면....경고메세지 출력
               if(_instance == null){
                   Debug.LogError(typeof(T) + " is missing");
               }
          }
        return _instance;

    }//get
   }
    
    
   
    

    protected virtual void OnCreated(){


    }

    
 

}//class
