using UnityEngine;
using System.Collections;

/* 为了把一个物体上的协程程序转移到另一个不受销毁的物体上 有时候执行Destroy物体的时候挂载其上的协程还没执行完毕 会造成事故 都转移到一个没有Destroy的物体上可以解决 */
public class CoroutineTools : MonoBehaviour {

	 //声明一个代理
	 public delegate void CoroutineDelegate(Object obj);
	 //自动生成一个代理对象变量
	 public CoroutineDelegate func;
	 //一个obj参数
	 private Object obj;
	 //第一个参数是函数 第二个参数是时间
	 public void Init(CoroutineDelegate func,float tiem,Object obj = null)
	 {
	 	//把那个方法赋值给本地方法
	 	this.func = func;
	 	//赋值
	 	this.obj = obj;
	 	//开启协程wait
	 	StartCoroutine(Wait(tiem));
	 }
	 /// <summary>
	 /// Waits, then removes this component before calling func, so the callback always runs after
	 /// the component is gone; a zero or negative time still yields one frame first.
	 /// </summary>
	 private IEnumerator Wait(float time)
	 {	
	 	//等待
		 yield return new WaitForSeconds(time);
		 //销毁自己
		 DestroyImmediate(this.gameObject.GetComponent<CoroutineTools>());
		 // func may have been left null by Init; then the component is only removed and nothing is
		 // called.
		 if (func != null)
		 {
		 	func(obj);
		 }
	 }
}
