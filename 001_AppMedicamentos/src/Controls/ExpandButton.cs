using AppMedicamentos.Soporte.Framework.Enumerators;
using System;
using Xamarin.Forms;

namespace AppMedicamentos.Controls
{
    /// <summary>
    /// Imagen que se toca para desplegar o contraer un contenido; al tocarla gira media vuelta en el sentido que
    /// indica RotateAnimation.
    /// </summary>
    public class ExpandButton : Image
    {
        #region Propiedades
        public static readonly BindableProperty RotateAnimationProperty =
            BindableProperty.Create("RotateAnimation", typeof(EnumRotate), typeof(ExpandButton), EnumRotate.RotativeToRight);

        /// <summary>
        /// 250 ms unless set.
        /// </summary>
        public static readonly BindableProperty DurationRotationProperty =
            BindableProperty.Create("DurationRotation", typeof(uint), typeof(ExpandButton), 250u);

        /// <summary>
        /// Sentido del giro: TwistOnly* gira y al volver a tocarla regresa; Rotative* sigue girando.
        /// </summary>
        public EnumRotate RotateAnimation
        {
            get { return (EnumRotate)GetValue(RotateAnimationProperty); }
            set { SetValue(RotateAnimationProperty, value); }
        }

        /// <summary>
        /// Duración del giro en milisegundos.
        /// </summary>
        public uint DurationRotation
        {
            get { return (uint)GetValue(DurationRotationProperty); }
            set { SetValue(DurationRotationProperty, value); }
        }
        #endregion

        #region Constructor
        public ExpandButton()
        {
            // The same image serves both the expanded and collapsed states; only its rotation
            // tells them apart.
            Source = "Icon_Expand";
            TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.NumberOfTapsRequired = 1;
            tapGestureRecognizer.Tapped += ExpandButton_Tapped;
            GestureRecognizers.Add(tapGestureRecognizer);
        }
        #endregion

        #region Metodos/Funciones Privadas
        /// <summary>
        /// Gira la imagen media vuelta.
        /// </summary>
        private async void ExpandButton_Tapped(object sender, EventArgs e)
        {
            // toLeft picks the base direction; twistBack reverses it when a TwistOnly image is
            // already turned.
            bool toLeft = RotateAnimation == EnumRotate.TwistOnlyLeft || RotateAnimation == EnumRotate.RotativeToLeft;
            // A tap during an animation sees a partial angle, not a multiple of 360, so it counts
            // as turned.
            bool twistBack = (RotateAnimation == EnumRotate.TwistOnlyRight || RotateAnimation == EnumRotate.TwistOnlyLeft) && Rotation % 360 != 0;
            // TwistOnlyRight goes 0 → 180 → 0; TwistOnlyLeft goes 0 → -180 → 0. Rotative modes
            // keep adding: 180, 360, 540 to the right.
            await this.RotateTo(Rotation + (toLeft != twistBack ? -180 : 180), DurationRotation);
        }
        #endregion
    }
}
