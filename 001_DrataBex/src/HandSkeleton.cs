using System;
using System.Collections.Generic;
using GarvoTecOpenNI;
using GarvoTecSkeletonization;
using GarvoTecCore;
using System.Drawing;
using GarvoTec.ImageAnalyzer;

namespace DrataBex
{
    public class HandSkeleton
    {
        public delegate void DelegateSkeletonUpdate(object sender, Frame rgb, Frame depth, Point3D[] handPoints, Skeleton3D handSkeleton, RectangleF handRegion);

        //Delegate skeleton_updated
        private DelegateSkeletonUpdate skeleton_updated;
        //Evento skeleton_updated
        public event DelegateSkeletonUpdate SkeletonUpdate
        {
            add { skeleton_updated += value; }
            remove { skeleton_updated -= value; }
        }

        //Prepara a classe OPENNI para pegar os dados.
        SensorConnector sensorConnector;

        //Variáveis internas da classe
        private Boolean generate = true;
        private int pruningParameter = 20;
        private int areaIgnoreParameter = 100;

        //Construtor da classe
        public HandSkeleton(int pruningParameter, int areaIgnoreParameter)
        {
            this.pruningParameter = pruningParameter < 5 ? 5 : pruningParameter;
            this.areaIgnoreParameter = areaIgnoreParameter < 10 ? 10 : areaIgnoreParameter;
            sensorConnector = new SensorConnector();
            sensorConnector.UpdateImage += new SensorConnector.ImageHandler(sensorConnector_UpdateImage);
        }

        //Método que é invocado automaticamente quando é gerado pelo OpenNI sinalizando uma nova imagem disponível, 
        //onde é captudado a informações para imagem RGB, Distância e Pontos Referenciais, assim com implementação 
        //do processo de esqueletonização sobra as imagens de RGB e Distância. Ao final do processo é disparado o
        //evento SkeletonUpdate transmitindo assim a imagem original e os pontos gerados.
        private unsafe void sensorConnector_UpdateImage(object sender, Frame rgb, Frame depth, Point3D[] handPoints)
        {
            if (!generate)
            {
                (sender as SensorConnector).Stop();
                return;
            }

            int depthMax = 10000;
            Skeleton skeleton = null;
            Skeleton3D skeleton3D = new Skeleton3D();
            RectangleF handRegion = RectangleF.Empty;
            if (skeleton_updated != null && handPoints.Length > 0 && handPoints[0] != null && handPoints[0].Z > 0)
            {
                ValueType[] depthData = depth.GetData();
                //Cria a imagem com os dados de distância e aplica a máxima distância a ser considerada como parâmetro para isolar 
                //e regiões mais distantes. Neste esqueleto após a identificação os pontos os píxels serão igualados a 0.
                DepthImage depthImage = new DepthImage(depth.GetWidth(), depth.GetHeight(), (ushort)depthMax, depthData);
                //Cria a instancia do objeto para recortar a imagem da mão
                HandImageExtractor handImageExtractor = new HandImageExtractor(depthImage, handPoints[0], (ushort)depthMax);
                //Recupera a imagem da mão recortada
                DepthImage handImage = handImageExtractor.GetExtractedHandImage();

                if (handImage != null)
                {
                    handImage.Get2DImage(ImageTransferMode2D.None).Dispose();
                    byte[] imagemFundoMono = handImage.Get2DImage();

                    //Aplica a esqueletonização na imagem, para isso é implementado um código inseguro (unsafe), onde a maior vantagem
                    //é a velociadade de processamento do algoritmo.
                    fixed (byte* imagefundo1 = imagemFundoMono)
                    {
                        Skeletonization esqueleto = new Skeletonization();
                        skeleton = esqueleto.RetrieveSkeleton(imagefundo1, handImage.Height, handImage.Width, pruningParameter, areaIgnoreParameter);
                        if (skeleton != null)
                        {
                            //Cria a instancia da classe para armazenar os dados das linhas extraídas durante o esqueletonização.
                            //atribuindo um valor de um objeto do tipo Line3d que é uma versão com suporte para coordenas 3D, sendo assim possível
                            //retornar os pontos em todos os eixos representando as linhas extraídas.
                            skeleton3D.Lines = new List<Line3D>();
                            int index = 0;

                            float startX, startY;
                            startX = handImageExtractor.GetHandImageSize().X;
                            startY = handImageExtractor.GetHandImageSize().Y + handImageExtractor.GetHandImageSize().Height;
                            while (skeleton.p1X[index] + skeleton.p1Y[index] + skeleton.p2X[index] + skeleton.p2Y[index] > 0)
                            {
                                skeleton3D.Lines.Add(new Line3D(
                                startX + skeleton.p1X[index], startY - skeleton.p1Y[index], 
                                    handImage.GetDistanceAt(handImage.Height - 1 - skeleton.p1Y[index], skeleton.p1X[index]), 
                                startX + skeleton.p2X[index], startY - skeleton.p2Y[index], 
                                    handImage.GetDistanceAt(handImage.Height - 1 - skeleton.p2Y[index], skeleton.p2X[index])
                                    )
                                );
                                index++;
                            }
                        }
                    }
                }
                handRegion = handImageExtractor.GetHandImageSize();
            }
            if (skeleton_updated != null)
            {
                skeleton_updated(this, rgb, depth, handPoints, skeleton3D, handRegion);
            }
        }

        //Método para inicializar a captura de imagem
        public void Start()
        {
            if (sensorConnector != null)
            {
                generate = true;
                sensorConnector.Start();
            }
        }

        //Método para interromper a captura de imagem e finalizar o novo evento que seria gerado pelo método SkeletonUpdate
        public void Stop()
        {
            generate = false;
            sensorConnector.Stop();
        }

        //Método que retorna o estado da captura
        public Boolean IsStoped()
        {
            return !generate;
        }

    }
}
